/*
 * Owns the key and ring lists that EdgeBuilder.BuildEdges fills from contour chains; BuildGeometry
 * does not clear them, so call ClearAll before rebuilding.
 */
using System.Collections.Generic;

internal sealed class PolygonBuffer
{
    internal readonly List<ResourceKey> keys = new List<ResourceKey>();
    internal readonly List<ChainNode> rings = new List<ChainNode>();

    // Reset
    public void ClearAll()
    {
        keys.Clear();
        rings.Clear();
    }

    public void BuildGeometry(ContourChainList chains, Plane2 plane, bool flag)
    {
        EdgeBuilder.BuildEdges(chains, plane, flag, keys, rings);
    }
}
