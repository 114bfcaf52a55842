/// <summary>
/// How an area's geometry is written: triangulated or as an outline.
/// </summary>
public enum AreaMode
{
    Triangulated,
    Outline,
}
