/// <summary>
/// The boolean operation a clipper runs between its subject and clip paths.
/// </summary>
internal enum BooleanOp
{
    Intersection,
    Union,
    Difference,
    Xor,
}
