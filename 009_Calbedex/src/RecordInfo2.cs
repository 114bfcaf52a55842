/// <summary>
/// Mutable pair of a long identifier and a string label. The setters store values unchecked, and
/// the label stays null until it is set.
/// </summary>
public sealed class RecordInfo2
{
    private long identifier;

    private string label;

    public long GetIdentifier()
    {
        return identifier;
    }

    public void SetIdentifier(long value)
    {
        identifier = value;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }
}
