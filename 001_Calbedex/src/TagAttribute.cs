/// <summary>
/// A method-only attribute that stores one tag string given to its constructor and exposes it
/// read-only.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Method)]
public sealed class TagAttribute : System.Attribute
{
    private readonly string tagValue;

    public TagAttribute(
    [Marker]
    string tag)
    {
        tagValue = tag;
    }

    [LocalizedText]
    public string Tag
    {
        get
        {
            return tagValue;
        }
    }
}
