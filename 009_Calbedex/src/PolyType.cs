/// <summary>
/// The role of a path in a boolean operation: the subject is cut, the clip cuts it.
/// </summary>
internal enum PolyType
{
    Subject,
    Clip,
}
