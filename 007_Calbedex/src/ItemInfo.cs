/// <summary>
/// Value type holding a name, a description and an AuthMethod owner behind get and set methods;
/// each copy of the struct has its own fields.
/// </summary>
internal struct ItemInfo
{
    private string _name;
    private string _description;
    private AuthMethod _owner;

    public string GetName()
    {
        return _name;
    }

    public void SetName(string name)
    {
        _name = name;
    }

    public string GetDescription()
    {
        return _description;
    }

    public void SetDescription(string description)
    {
        _description = description;
    }

    public AuthMethod GetOwner()
    {
        return _owner;
    }

    public void SetOwner(AuthMethod owner)
    {
        _owner = owner;
    }
}

