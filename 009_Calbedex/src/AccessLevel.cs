/// <summary>
/// The access a user has to an item, and the kind of view an element is seen in (AccessData, RevitProjectExporter).
/// </summary>
public enum AccessLevel
{
    None,
    Read,
    Write,
    Admin,
    Plan,
    Drawing,
    Model,
    Other
}
