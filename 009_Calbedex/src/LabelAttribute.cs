/// <summary>
/// Attribute carrying one fixed text label for a method, property, field or parameter, readable
/// through Label.
/// </summary>
[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
public sealed class LabelAttribute : Attribute
{
    private readonly string _label;

    public LabelAttribute([MarkerAttribute3] string label)
    {
        _label = label;
    }

    [BrowsableAttribute]
    public string Label => _label;
}
