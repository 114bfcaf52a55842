/*
 * Wraps the integer clipping engine in RounderBase for decimal coordinates. Input paths are
 * multiplied by 10^precision, converted to integer paths and added as subject or clip paths. After
 * a boolean operation, the integer results are scaled back by the inverse factor. Results come
 * either as flat closed and open path lists or as a tree plus open paths. Each Try method clears
 * the engine's solution afterwards and reports a failure during the operation as false rather than
 * throwing.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;
using Newtonsoft.Json;

internal sealed class PolygonRounder : RounderBase
{
    /// <summary>
    /// Factor applied to incoming coordinates: precision 2 gives 100, so a coordinate of 1.25 is
    /// scaled to 125 before conversion to an integer.
    /// </summary>
    private readonly double scale;

    /// <summary>
    /// Reciprocal of scale, used to map integer results back: precision 2 gives 0.01, so 125
    /// becomes 1.25.
    /// </summary>
    private readonly double inverseScale;

    private readonly string rangeMessage = StringTable.kjf(1874120476);

    public PolygonRounder(int precision = 2)
    {
        // Precision is limited to -8..8, so scale ranges from 1e-8 to 1e8, and a negative
        // precision coarsens coordinates (-1 gives 0.1). An out-of-range value throws before
        // either field is set.
        if (precision < -8 || precision > 8)
        {
            throw new ClipperException(rangeMessage);
        }
        scale = Math.Pow(10.0, precision);
        inverseScale = 1.0 / scale;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AddPolygon(FormattedList polygon, PolyType polyType, bool isOpen)
    {
        AddIntPath(MathHelpers.ToIntPath(polygon, scale), polyType, isOpen);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AddCurve(RowCollection polygons, PolyType polyType, bool isOpen)
    {
        AddIntPaths(MathHelpers.ToIntPaths(polygons, scale), polyType, isOpen);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void ToFloor(FormattedList polygon)
    {
        // Floor variants add subject paths: plain ones as closed paths, Exact ones as open paths.
        AddPolygon(polygon, PolyType.Subject, false);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void ToFloorExact(FormattedList polygon)
    {
        AddPolygon(polygon, PolyType.Subject, true);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void ToCeiling(FormattedList polygon)
    {
        // Ceiling adds clip paths, always as closed paths.
        AddPolygon(polygon, PolyType.Clip, false);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void ToFloor(RowCollection polygons)
    {
        AddCurve(polygons, PolyType.Subject, false);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void ToFloorExact(RowCollection polygons)
    {
        AddCurve(polygons, PolyType.Subject, true);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void ToCeiling(RowCollection polygons)
    {
        AddCurve(polygons, PolyType.Clip, false);
    }

    public bool TryGetPairs(BooleanOp operation, FillRule fillRule, RowCollection closedSolution, RowCollection openSolution)
    {
        // Runs the operation on the paths added so far. Both outputs are cleared before the
        // operation, so on failure the caller receives them empty along with false.
        JoinedItemList closedPaths = new JoinedItemList(0);
        JoinedItemList openPaths = new JoinedItemList(0);
        bool succeeded = true;
        closedSolution.Clear();
        openSolution.Clear();
        try
        {
            RunOperation(operation, fillRule);
            ReadPaths(closedPaths, openPaths);
        }
        catch
        {
            succeeded = false;
        }
        // The solution is cleared whether or not the operation succeeded, so no result carries
        // over into the next call.
        ClearSolution();
        if (!succeeded)
        {
            return false;
        }
        // Capacity is preset to the result count to avoid regrowth while each integer path is
        // converted back with inverseScale.
        closedSolution.Capacity = closedPaths.Count;
        foreach (ItemList path in closedPaths)
        {
            closedSolution.Add(MathHelpers.ToDecimalPath(path, inverseScale));
        }
        openSolution.Capacity = openPaths.Count;
        foreach (ItemList path in openPaths)
        {
            openSolution.Add(MathHelpers.ToDecimalPath(path, inverseScale));
        }
        return true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool TryGetPoints(BooleanOp operation, FillRule fillRule, RowCollection closedSolution)
    {
        // Open results go into a throwaway collection and are discarded.
        return TryGetPairs(operation, fillRule, closedSolution, new RowCollection(0));
    }

    public bool TryGetSegments(BooleanOp operation, FillRule fillRule, HeightProvider tree, RowCollection openSolution)
    {
        // The tree and the open output are reset before the operation runs.
        tree.ClearChildren();
        openSolution.Clear();
        usingTree = true;
        tree.SetRatio(scale);
        JoinedItemList openPaths = new JoinedItemList(0);
        bool succeeded = true;
        try
        {
            RunOperation(operation, fillRule);
            ReadTree(tree, openPaths);
        }
        catch
        {
            succeeded = false;
        }
        ClearSolution();
        if (!succeeded)
        {
            return false;
        }
        // Unlike TryGetPairs, this sets capacity only when there are open paths.
        if (openPaths.Count > 0)
        {
            openSolution.Capacity = openPaths.Count;
            foreach (ItemList path in openPaths)
            {
                openSolution.Add(MathHelpers.ToDecimalPath(path, inverseScale));
            }
        }
        return true;
    }

    public bool TryGetSegmentPoints(BooleanOp operation, FillRule fillRule, HeightProvider tree)
    {
        // Open paths are discarded, so only the tree reaches the caller.
        return TryGetSegments(operation, fillRule, tree, new RowCollection(0));
    }
}
