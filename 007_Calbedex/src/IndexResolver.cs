/*
 * Passes its arguments straight to PointIndexBuilder.BuildIndices and returns that index array.
 */
using System.Collections.Generic;

internal sealed class IndexResolver
{
    public static int[] ComputeIndexMap(List<List<Vector32>> points, RenderMode renderMode, MeshOptions options)
    {
        return PointIndexBuilder.BuildIndices(points, renderMode, options);
    }
}
