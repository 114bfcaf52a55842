/// <summary>
/// Plain mutable holder for two integers, major and minor, and three strings, name, label and note.
/// Name is a property; each other value is read and written through a Get/Set method pair that
/// stores or returns it with no checks.
/// </summary>
public sealed class Metadata2
{
    public int GetMajor()
    {
        return this.major;
    }

    public void SetMajor(int value)
    {
        this.major = value;
    }

    public int GetMinor()
    {
        return this.minor;
    }

    public void SetMinor(int value)
    {
        this.minor = value;
    }

    public string Name
    {
        get
        {
            return this.name;
        }

        set
        {
            this.name = value;
        }
    }

    public string GetLabel()
    {
        return this.label;
    }

    public void SetLabel(string value)
    {
        this.label = value;
    }

    public string GetNote()
    {
        return this.note;
    }

    public void SetNote(string value)
    {
        this.note = value;
    }

    private int major;
    private int minor;
    private string name;
    private string label;
    private string note;
}
