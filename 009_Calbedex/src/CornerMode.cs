/// <summary>
/// How the ends of an offset path are treated; a closed polygon has none.
/// </summary>
public enum CornerMode
{
    ClosedPolygon,
}
