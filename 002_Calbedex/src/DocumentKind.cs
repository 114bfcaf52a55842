#pragma warning disable
#nullable disable

/// <summary>
/// None is 0, so a default value means no document kind.
/// </summary>
public enum DocumentKind {
    None = 0,
    View = 1,
    Drawing = 2,
    Model = 3,
    IFC = 4,
}
