/// <summary>
/// A closed set of five server targets, each built from a string-table entry; the private
/// constructor allows no others. ToString lowercases the value using the current culture, while
/// GetValue returns it unchanged.
/// </summary>
public sealed class ServerTarget
{
    private string _value;

    private ServerTarget(string value)
    {
        SetValue(value);
    }

    public static readonly ServerTarget Alpha = new ServerTarget(StringTable.Get(1874136729));
    public static readonly ServerTarget Beta = new ServerTarget(StringTable.Get(1874136717));
    public static readonly ServerTarget Gamma = new ServerTarget(StringTable.Get(1874136764));
    public static readonly ServerTarget Delta = new ServerTarget(StringTable.Get(1874171369));
    public static readonly ServerTarget Epsilon = new ServerTarget(StringTable.Get(1874136752));

    public string GetValue()
    {
        return _value;
    }

    private void SetValue(string value)
    {
        _value = value;
    }

    public override string ToString()
    {
        return GetValue().ToLower();
    }
}
