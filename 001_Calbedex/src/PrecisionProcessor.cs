/*
 * Wraps a ConverterBase clipping engine with fixed-point scaling: input paths are multiplied by a
 * power of ten before being added as subject or clip paths, and results are multiplied by the
 * inverse on the way out. Callers add paths through the Append methods, then call one TryCompute
 * overload, which runs the operation, collects results and calls Reset whether or not the run
 * succeeded. Failures surface as a false return, not as an exception.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class PrecisionProcessor : ConverterBase
{
    private readonly double _tolerance;

    private readonly double _reverse;

    private readonly string _precisionMsg = "[IncorrectRangeValue] UV precision must be between -8 and 8";

    /// <summary>
    /// Precision 2 gives _tolerance 100 and _reverse 0.01, so coordinates are multiplied by 100
    /// going in and by 0.01 coming out; -2 gives 0.01 and 100 instead.
    /// </summary>
    public PrecisionProcessor(int precision = 2)
    {
        if (precision < -8 || precision > 8)
        {
            throw new PrecisionException(_precisionMsg);
        }
        _tolerance = Math.Pow(10.0, precision);
        _reverse = 1.0 / _tolerance;
    }

    /// <summary>
    /// Scaling happens here, before the base class sees the items; orientation chooses subject or
    /// clip and isReversed is passed on unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AppendRounded(ItemList input, PolyType orientation, bool isReversed)
    {
        AppendItems(GeometryScaler.ScaleItems(input, _tolerance), orientation, isReversed);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AppendRoundedEdges(PointList2 input, PolyType orientation, bool isReversed)
    {
        AppendPoints(GeometryScaler.ScalePoints(input, _tolerance), orientation, isReversed);
    }

    /// <summary>
    /// The shorthands map Plain to an unreversed subject, Flipped to a reversed subject and
    /// Alternate to an unreversed clip path.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AppendPlain(ItemList input)
    {
        AppendRounded(input, PolyType.Subject, isReversed: false);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AppendFlipped(ItemList input)
    {
        AppendRounded(input, PolyType.Subject, isReversed: true);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AppendAlternate(ItemList input)
    {
        AppendRounded(input, PolyType.Clip, isReversed: false);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AppendPlain(PointList2 input)
    {
        AppendRoundedEdges(input, PolyType.Subject, isReversed: false);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AppendFlipped(PointList2 input)
    {
        AppendRoundedEdges(input, PolyType.Subject, isReversed: true);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AppendAlternate(PointList2 input)
    {
        AppendRoundedEdges(input, PolyType.Clip, isReversed: false);
    }

    public bool TryCompute(ClipOperation operation, FillRule fillRule, PointList2 outPoints, PointList2 outHoles)
    {
        ItemList2 results = new ItemList2(0);
        ItemList2 holes = new ItemList2(0);
        bool flag = true;
        // Outputs are cleared before the run, so on failure the caller's lists come back empty
        // rather than holding old data.
        outPoints.Clear();
        outHoles.Clear();
        try
        {
            ExecuteInternal(operation, fillRule);
            BuildPaths(results, holes);
        }
        catch
        {
            flag = false;
        }

        // Reset runs on success and on failure before anything is copied out; results live in
        // local lists, so they survive it.
        Reset();
        if (!flag)
        {
            return false;
        }

        outPoints.Capacity = results.Count;
        foreach (PointList item in results)
        {
            // Each result path is brought back to input units by multiplying by _reverse.
            outPoints.Add(GeometryScaler.Unscale(item, _reverse));
        }

        outHoles.Capacity = holes.Count;
        foreach (PointList item in holes)
        {
            outHoles.Add(GeometryScaler.Unscale(item, _reverse));
        }

        return true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool TryCompute(ClipOperation operation, FillRule fillRule, PointList2 outPoints)
    {
        // Holes are still computed but go to a throwaway list.
        return TryCompute(operation, fillRule, outPoints, new PointList2(0));
    }

    public bool TryCompute(ClipOperation operation, FillRule fillRule, RenderTarget outTarget, PointList2 outPoints)
    {
        outTarget.ClearChildren();
        outPoints.Clear();
        // Tree mode is switched on and the target is given _tolerance as its weight before the
        // run.
        BuildingTree = true;
        outTarget.SetWeight(_tolerance);
        ItemList2 results = new ItemList2(0);
        bool flag = true;
        try
        {
            ExecuteInternal(operation, fillRule);
            BuildTree(outTarget, results);
        }
        catch
        {
            flag = false;
        }

        Reset();
        if (!flag)
        {
            return false;
        }

        // outPoints only gets entries when BuildTree returned loose paths; otherwise it stays
        // cleared.
        if (results.Count > 0)
        {
            outPoints.Capacity = results.Count;
            foreach (PointList item in results)
            {
                outPoints.Add(GeometryScaler.Unscale(item, _reverse));
            }
        }

        return true;
    }

    public bool TryCompute(ClipOperation operation, FillRule fillRule, RenderTarget outTarget)
    {
        return TryCompute(operation, fillRule, outTarget, new PointList2(0));
    }
}
