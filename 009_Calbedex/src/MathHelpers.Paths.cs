/// <summary>
/// Integer path helpers of SurfaceSweeper: ring orientation and reversal, the union of rings
/// under a fill rule (on the Clipper2 package) and scaling rings back to decimal paths.
/// </summary>
internal static partial class MathHelpers
{
    /// <summary>
    /// Whether a ring runs counter-clockwise (its signed area is not negative).
    /// </summary>
    public static bool IsPositive(ItemList path)
    {
        return Clipper2Lib.Clipper.IsPositive(ToPath64(path));
    }

    /// <summary>
    /// The ring with its points in reverse order.
    /// </summary>
    public static ItemList ReversePath(ItemList path)
    {
        ItemList reversed = new ItemList(path.Count);
        for (int i = path.Count - 1; i >= 0; i--)
        {
            reversed.Add(path[i]);
        }
        return reversed;
    }

    /// <summary>
    /// The union of the rings, whose filled areas are chosen by the fill rule.
    /// </summary>
    public static JoinedItemList Union(JoinedItemList paths, FillRule fillRule)
    {
        Clipper2Lib.Paths64 source = new Clipper2Lib.Paths64(paths.Count);
        foreach (ItemList path in paths)
        {
            source.Add(ToPath64(path));
        }
        Clipper2Lib.FillRule rule = fillRule switch
        {
            FillRule.NonZero => Clipper2Lib.FillRule.NonZero,
            FillRule.Positive => Clipper2Lib.FillRule.Positive,
            FillRule.Negative => Clipper2Lib.FillRule.Negative,
            _ => Clipper2Lib.FillRule.EvenOdd,
        };
        Clipper2Lib.Paths64 union = Clipper2Lib.Clipper.Union(source, rule);
        JoinedItemList result = new JoinedItemList(union.Count);
        foreach (Clipper2Lib.Path64 path in union)
        {
            ItemList ring = new ItemList(path.Count);
            foreach (Clipper2Lib.Point64 point in path)
            {
                ring.Add(new IntPoint(point.X, point.Y));
            }
            result.Add(ring);
        }
        return result;
    }

    /// <summary>
    /// Integer rings to decimal rings, each coordinate multiplied by scale.
    /// </summary>
    public static RowCollection ToDecimalPaths(JoinedItemList paths, double scale)
    {
        RowCollection result = new RowCollection(paths.Count);
        foreach (ItemList path in paths)
        {
            result.Add(ToDecimalPath(path, scale));
        }
        return result;
    }

    private static Clipper2Lib.Path64 ToPath64(ItemList path)
    {
        Clipper2Lib.Path64 converted = new Clipper2Lib.Path64(path.Count);
        foreach (IntPoint point in path)
        {
            converted.Add(new Clipper2Lib.Point64(point.X, point.Y));
        }
        return converted;
    }
}
