/// <summary>
/// Enumerates four anchoring choices with explicit values zero through three, so the stored numbers
/// stay fixed even if the members are reordered.
/// </summary>
internal enum AnchorMode
{
    Origin = 0,
    Center = 1,
    CenterIfNeeded = 2,
    OriginNoTranslate = 3,
}
