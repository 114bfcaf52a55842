/// <summary>
/// Can be applied several times to the same target.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Assembly | System.AttributeTargets.Property | System.AttributeTargets.Field, AllowMultiple = true)]
public sealed class MetadataAttribute4 : System.Attribute
{
    private readonly string _label;

    public MetadataAttribute4([MarkerAttribute3] string label)
    {
        _label = label;
    }

    [MarkerAttribute3]
    public string Label
    {
        get { return _label; }
    }
}
