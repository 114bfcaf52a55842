/// <summary>
/// Pivot modes; default(PivotMode) is Origin.
/// </summary>
internal enum PivotMode
{
    Origin = 0,
    Center = 1,
    CenterIfNeeded = 2,
    OriginNoTranslate = 3
}
