/*
 * Forwards point lists to PointIndexing and returns the order it computes.
 */
using System.Collections.Generic;

internal sealed class PathOrdering
{
    public static int[] ComputeOrder(List<List<Vector32>> source, CompareKind kind, RouteGoal goal)
    {
        return PointIndexing.ComputeIndices(source, kind, goal);
    }
}
