/// <summary>
/// Fill rule for a winding count: which counts lie inside a shape when polygons are filled or
/// triangulated.
/// </summary>
internal enum RenderMode
{
    Odd,
    NonZero,
    Positive,
    Negative,
    AbsGeqTwo
}
