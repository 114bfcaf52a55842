/// <summary>
/// Mutable struct: setters on a copy do not change the original.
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

/// <summary>
/// Can be applied several times to the same target.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Assembly | System.AttributeTargets.Property | System.AttributeTargets.Field, AllowMultiple = true)]
public sealed class MetadataAttribute4 : System.Attribute
{
    private readonly string _label;

    public MetadataAttribute4([LabelAttribute6] string label)
    {
        _label = label;
    }

    [LabelAttribute6]
    public string Label
    {
        get { return _label; }
    }
}
