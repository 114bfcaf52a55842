/// <summary>
/// How a room's secondary geometry is written: as triangles or as outlines.
/// </summary>
public enum OutputMode
{
    Triangles,
    Outlines,
}
