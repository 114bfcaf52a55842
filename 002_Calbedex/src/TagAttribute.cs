/// <summary>
/// Attribute storing one string tag that may be applied several times to an assembly, property or
/// field; Tag returns it.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Assembly | System.AttributeTargets.Property | System.AttributeTargets.Field, AllowMultiple = true)]
public sealed class TagAttribute : System.Attribute
{
    private readonly string tag;

    public TagAttribute([Annotation] string tag)
    {
        this.tag = tag;
    }

    [Annotation] public string Tag => tag;
}
