/// <summary>
/// Attribute allowed on any element, not inherited, storing one constructor string exposed
/// read-only as Label.
/// </summary>
[global::System.AttributeUsage(global::System.AttributeTargets.All, Inherited = false)]
[Mapping(MappingTarget.WithMembers)]
public sealed class TagAttribute : global::System.Attribute
{
    private readonly string _text;

    public TagAttribute([MarkerAttribute3] string text)
    {
        _text = text;
    }

    [Browsable]
    public string Label => _text;
}
