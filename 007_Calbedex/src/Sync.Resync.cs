/// <summary>
/// Mutable holder pairing a long total size with a text label, read and written only through getter
/// and setter methods.
/// </summary>
public sealed class ItemMeta
{
    private long _TotalSize;
    private string _Label;

    public long GetTotalSize()
    {
        return _TotalSize;
    }

    public void SetTotalSize(long totalSize)
    {
        _TotalSize = totalSize;
    }

    public string GetLabel()
    {
        return _Label;
    }

    public void SetLabel(string label)
    {
        _Label = label;
    }
}
