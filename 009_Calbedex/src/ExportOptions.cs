/// <summary>
/// Holds a label, a description and a size through plain get and set methods, with no validation.
/// They start as null, null and zero.
/// </summary>
public sealed class ExportOptions
{
    private string label;
    private string description;
    private long size;

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public string GetDescription()
    {
        return description;
    }

    public void SetDescription(string value)
    {
        description = value;
    }

    public long GetSize()
    {
        return size;
    }

    public void SetSize(long value)
    {
        size = value;
    }
}
