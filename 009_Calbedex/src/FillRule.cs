/// <summary>
/// Which areas of a set of rings count as filled, by their winding number.
/// </summary>
internal enum FillRule
{
    EvenOdd,
    NonZero,
    Positive,
    Negative,
}
