/// <summary>
/// Which height a room's geometry takes: unbounded, or unbounded with its openings.
/// </summary>
public enum ExportMode
{
    UnboundedHeight,
    UnboundedPlusOpenings,
}
