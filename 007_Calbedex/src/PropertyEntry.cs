/// <summary>
/// Mutable holder for a name, a text value and a long id, each read and written through its own
/// get/set method pair, with no checks.
/// </summary>
public sealed class PropertyEntry
{
    private string _name;
    private string _value;
    private long _id;

    public string GetName()
    {
        return _name;
    }

    public void SetName(string name)
    {
        _name = name;
    }

    public string GetValue()
    {
        return _value;
    }

    public void SetValue(string value)
    {
        _value = value;
    }

    public long GetId()
    {
        return _id;
    }

    public void SetId(long id)
    {
        _id = id;
    }
}
