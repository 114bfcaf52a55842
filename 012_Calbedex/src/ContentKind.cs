/// <summary>
/// Kinds of content; default(ContentKind) is None, so an unset field reads as no kind.
/// </summary>
public enum ContentKind
{
    None = 0,
    View = 1,
    Drawing = 2,
    Model = 3,
    Ifc = 4
}
