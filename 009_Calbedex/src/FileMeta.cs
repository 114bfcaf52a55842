/// <summary>
/// Holds a file's size and name through plain getters and setters.
/// </summary>
public sealed class FileMeta
{
    private long size;
    private string name;

    public long GetSize()
    {
        return size;
    }

    public void SetSize(long value)
    {
        size = value;
    }

    public string GetName()
    {
        return name;
    }

    public void SetName(string value)
    {
        name = value;
    }
}
