/*
 * Writes vectors and point lists after scaling them by a power of ten, and reads point lists back
 * with the scaling removed. The constructor fixes the scale from a precision between -8 and 8.
 * Each write overload scales its input and passes it to WriteVector or WritePoints along with a
 * mode and a final flag. The TryCollectPoints overloads clear their outputs, run Load and then a
 * collect step, and always call Reset afterwards. They fill the outputs only on success and
 * otherwise return false.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class ScaledRounder : RoundingBase
{
    private readonly double scale;
    private readonly double inverseScale;
    private readonly string precisionOutOfRangeMessage = "Precision must be between -8 and 8.";

    public ScaledRounder(int precision = 2)
    {
        if (precision < -8 || precision > 8)
        {
            throw new ArgumentRangeException(precisionOutOfRangeMessage);
        }
        // Example: precision 2 gives scale 100 and inverseScale 0.01; precision -1 gives scale 0.1
        // and inverseScale 10.
        scale = Math.Pow(10d, precision);
        inverseScale = 1d / scale;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void WriteScaled(Vector3Value value, OutputMode mode, bool isFinal)
    {
        WriteVector(ScaleHelper.ScaleVector(value, scale), mode, isFinal);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void WriteScaledPoints(PointValue points, OutputMode mode, bool isFinal)
    {
        WritePoints(ScaleHelper.ScalePoints(points, scale), mode, isFinal);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Write(Vector3Value value)
    {
        WriteScaled(value, OutputMode.Rounded, false);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void WriteFinal(Vector3Value value)
    {
        WriteScaled(value, OutputMode.Rounded, true);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void WriteRaw(Vector3Value value)
    {
        WriteScaled(value, OutputMode.Raw, false);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Write(PointValue points)
    {
        WriteScaledPoints(points, OutputMode.Rounded, false);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void WriteFinal(PointValue points)
    {
        WriteScaledPoints(points, OutputMode.Rounded, true);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void WriteRaw(PointValue points)
    {
        WriteScaledPoints(points, OutputMode.Raw, false);
    }

    public bool TryCollectPoints(PointSource source, ReadOptions options, PointValue first, PointValue second)
    {
        var firstScaled = new ScaledPointList(0);
        var secondScaled = new ScaledPointList(0);
        var success = true;
        // Both outputs are emptied before loading, so on failure the caller gets empty lists along
        // with false.
        first.Clear();
        second.Clear();
        try
        {
            Load(source, options);
            CollectPaths(firstScaled, secondScaled);
        }
        catch
        {
            success = false;
        }
        // Reset runs whether the collection succeeded or failed, before the early return.
        Reset();
        if (!success)
        {
            return false;
        }
        // Each collected point is multiplied back by inverseScale. For example, with precision 2 a
        // stored 150 becomes 1.5.
        first.Capacity = firstScaled.Count;
        foreach (ScaledPoint point in firstScaled)
        {
            first.Add(ScaleHelper.Unscale(point, inverseScale));
        }
        second.Capacity = secondScaled.Count;
        foreach (ScaledPoint point in secondScaled)
        {
            second.Add(ScaleHelper.Unscale(point, inverseScale));
        }
        return true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool TryCollectPoints(PointSource source, ReadOptions options, PointValue points)
    {
        // The second list is a throwaway, so the caller only sees the first set of points.
        return TryCollectPoints(source, options, points, new PointValue(0));
    }

    public bool TryCollectPoints(PointSource source, ReadOptions options, PointCollector collector, PointValue points)
    {
        collector.Clear();
        points.Clear();
        // The collector is given the same scale so that its values match the unscaled points.
        UsesCollector = true;
        collector.SetScale(scale);
        var scaled = new ScaledPointList(0);
        var success = true;
        try
        {
            Load(source, options);
            CollectInto(collector, scaled);
        }
        catch
        {
            success = false;
        }
        Reset();
        if (!success)
        {
            return false;
        }
        // Capacity is set only when points were collected, so an empty result leaves the cleared
        // list as it is.
        if (scaled.Count > 0)
        {
            points.Capacity = scaled.Count;
            foreach (ScaledPoint point in scaled)
            {
                points.Add(ScaleHelper.Unscale(point, inverseScale));
            }
        }
        return true;
    }

    public bool TryCollectPoints(PointSource source, ReadOptions options, PointCollector collector)
    {
        return TryCollectPoints(source, options, collector, new PointValue(0));
    }
}
