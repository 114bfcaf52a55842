using System;

internal sealed class SurfaceSweeper
{
    /// <summary>
    /// Makes one quad for each pattern edge in each path segment, from the pattern placed at every
    /// path point.
    /// </summary>
    private static JoinedItemList BuildQuads(ItemList pattern, ItemList path, bool isSum, bool isClosed)
    {
        // An open path starts at row 1, so it has no segment from the last row back to the first.
        int start = isClosed ? 0 : 1;
        int patternCount = pattern.Count;
        int pathCount = path.Count;

        var rows = new JoinedItemList(pathCount);
        foreach (IntPoint pathPoint in path)
        {
            var row = new ItemList(patternCount);
            if (isSum)
            {
                foreach (IntPoint patternPoint in pattern)
                    row.Add(pathPoint + patternPoint);
            }
            else
            {
                foreach (IntPoint patternPoint in pattern)
                    row.Add(pathPoint - patternPoint);
            }
            rows.Add(row);
        }

        // For example, a closed path of 4 points with a 3-point pattern gives 12 quads, and the
        // same path open gives 9.
        var quads = new JoinedItemList((pathCount - start) * patternCount);
        int previousRow = isClosed ? pathCount - 1 : 0;
        int previousColumn = patternCount - 1;
        for (int rowIndex = start; rowIndex < pathCount; rowIndex++)
        {
            for (int column = 0; column < patternCount; column++)
            {
                var quad = new ItemList(4)
                {
                    rows[previousRow][previousColumn],
                    rows[rowIndex][previousColumn],
                    rows[rowIndex][column],
                    rows[previousRow][column]
                };
                if (!MathHelpers.IsPositive(quad))
                    quads.Add(MathHelpers.ReversePath(quad));
                else
                    quads.Add(quad);
                // previousColumn is never reset, so the first column of each row joins to the last
                // column carried over from the row before.
                previousColumn = column;
            }
            previousRow = rowIndex;
        }
        return quads;
    }

    public static JoinedItemList CreateSweptSurface(ItemList pattern, ItemList path, bool isClosed)
    {
        return MathHelpers.Union(BuildQuads(pattern, path, true, isClosed), FillRule.NonZero);
    }

    public static RowCollection CreateSweptSurface(FormattedList pattern, FormattedList path, bool isClosed, int precision)
    {
        // Doubles are scaled by 10^precision into integer points, then the result is scaled back
        // by the inverse.
        double scale = Math.Pow(10d, precision);
        return MathHelpers.ToDecimalPaths(
            MathHelpers.Union(BuildQuads(MathHelpers.ToIntPath(pattern, scale), MathHelpers.ToIntPath(path, scale), true, isClosed), FillRule.NonZero),
            1d / scale);
    }

    public static JoinedItemList CreateOffsetSurface(ItemList pattern, ItemList path, bool isClosed)
    {
        return MathHelpers.Union(BuildQuads(pattern, path, false, isClosed), FillRule.NonZero);
    }

    public static RowCollection CreateOffsetSurface(FormattedList pattern, FormattedList path, bool isClosed, int precision)
    {
        double scale = Math.Pow(10d, precision);
        return MathHelpers.ToDecimalPaths(
            MathHelpers.Union(BuildQuads(MathHelpers.ToIntPath(pattern, scale), MathHelpers.ToIntPath(path, scale), false, isClosed), FillRule.NonZero),
            1d / scale);
    }
}
