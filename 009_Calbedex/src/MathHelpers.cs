/// <summary>
/// Path helpers of the clippers: scaling between decimal and integer paths, ring area and the
/// offset of closed rings (on the Clipper2 package's offsetter).
/// </summary>
internal static partial class MathHelpers
{
    /// <summary>
    /// Decimal path to integer path, each coordinate multiplied by scale and rounded.
    /// </summary>
    public static ItemList ToIntPath(FormattedList path, double scale)
    {
        ItemList result = new ItemList(path.Count);
        foreach (Vector2D point in path)
        {
            result.Add(new IntPoint(point, scale));
        }
        return result;
    }

    public static JoinedItemList ToIntPaths(RowCollection paths, double scale)
    {
        JoinedItemList result = new JoinedItemList(paths.Count);
        foreach (FormattedList path in paths)
        {
            result.Add(ToIntPath(path, scale));
        }
        return result;
    }

    /// <summary>
    /// Integer path to decimal path, each coordinate multiplied by scale.
    /// </summary>
    public static FormattedList ToDecimalPath(ItemList path, double scale)
    {
        FormattedList result = new FormattedList(path.Count);
        foreach (IntPoint point in path)
        {
            result.Add(new Vector2D(point, scale));
        }
        return result;
    }

    /// <summary>
    /// Signed area of a ring: positive when it runs counter-clockwise.
    /// </summary>
    public static double Area(FormattedList path)
    {
        return Clipper2Lib.Clipper.Area(ToPathD(path));
    }

    /// <summary>
    /// Grows (positive delta) or shrinks every ring by delta, with mitred corners cut at miterLimit
    /// times delta, computed at precision decimals.
    /// </summary>
    public static RowCollection InflatePaths(RowCollection paths, double delta, Clipper2Lib.JoinType joinType, Clipper2Lib.EndType endType, double miterLimit, int precision)
    {
        Clipper2Lib.PathsD source = new Clipper2Lib.PathsD(paths.Count);
        foreach (FormattedList path in paths)
        {
            source.Add(ToPathD(path));
        }
        Clipper2Lib.PathsD inflated = Clipper2Lib.Clipper.InflatePaths(source, delta, joinType, endType, miterLimit, precision, 0.0);
        RowCollection result = new RowCollection(inflated.Count);
        foreach (Clipper2Lib.PathD path in inflated)
        {
            FormattedList ring = new FormattedList(path.Count);
            foreach (Clipper2Lib.PointD point in path)
            {
                ring.Add(new Vector2D(point.x, point.y));
            }
            result.Add(ring);
        }
        return result;
    }

    private static Clipper2Lib.PathD ToPathD(FormattedList path)
    {
        Clipper2Lib.PathD converted = new Clipper2Lib.PathD(path.Count);
        foreach (Vector2D point in path)
        {
            converted.Add(new Clipper2Lib.PointD(point.X, point.Y));
        }
        return converted;
    }
}
