/// <summary>
/// Closed set of five string-backed kinds, exposed as static instances and built only through a
/// private constructor. GetValue returns the looked-up string as stored, while ToString lower-cases
/// it using the current culture.
/// </summary>
public sealed class SourceKind
{
    private SourceKind(string value)
    {
        _value = value;
    }

    public static readonly SourceKind First = new(ResourceStringLoader.LookupString(1372518450));
    public static readonly SourceKind Second = new(ResourceStringLoader.LookupString(1372518462));
    public static readonly SourceKind Third = new(ResourceStringLoader.LookupString(1372518445));
    public static readonly SourceKind Fourth = new(ResourceStringLoader.LookupString(1372480364));
    public static readonly SourceKind Fifth = new(ResourceStringLoader.LookupString(1372518425));

    private readonly string _value;

    public string GetValue()
    {
        return _value;
    }

    public override string ToString()
    {
        return GetValue().ToLower();
    }
}
