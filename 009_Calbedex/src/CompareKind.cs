/// <summary>
/// Kinds shared by the font readers and the contour tools: the winding rules that decide which
/// areas count as inside (the default, and default(CompareKind), is even-odd), and the outline
/// format a font reader serves (TrueType, Contours).
/// </summary>
public enum CompareKind
{
    EvenOdd,
    NonZero,
    Positive,
    Negative,
    AbsGeqTwo,
    Contours,
    TrueType,
    Default = EvenOdd,
}
