/*
 * Keeps polygon rings as a ValueList of ItemList paths whose points carry X in cib and Y in cic,
 * optionally paired per ring and per vertex with a list of extra values. Union, Intersect and
 * Subtract route through Combine, which feeds both sets to a Clipper whose precision is capped
 * from maxCoordinate. Offset and Simplify cap the precision the same way before working on this
 * set alone. Interpolate runs an open union, then gives each resulting vertex a value from a
 * matching input vertex, else from an input edge it lies on, else from the nearest input vertex.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class PathSet
{
    /// <summary>
    /// Largest absolute X or Y over all points, recomputed by every constructor; ClampPrecision
    /// derives the allowed decimal places from it.
    /// </summary>
    private double maxCoordinate;
    /// <summary>
    /// Stays null unless a constructor taking extra data is used; readers check for null and for
    /// rings or vertices beyond its length.
    /// </summary>
    private List<List<double>> extraData;
    private ValueList paths = new ValueList(0);

    private PathSet(ValueList paths)
    {
        this.paths = paths;
        UpdateMaxCoordinate();
    }

    private PathSet(ValueList paths, List<List<double>> extra_data_list)
    {
        this.paths = paths;
        extraData = extra_data_list;
        UpdateMaxCoordinate();
    }

    public PathSet(Polygon polygon)
    {
        ItemList path = new ItemList(polygon.GetVertices().Count);
        paths.Add(path);

        foreach (Vector2 point in polygon.GetVertices())
        {
            path.Add(new Item(point.X, point.Y));
        }

        UpdateMaxCoordinate();
    }

    /// <summary>
    /// Initialization by a list of polygons.
    /// </summary>
    public PathSet(List<Polygon> polygons)
    {
        foreach (Polygon polygon in polygons)
        {
            ItemList path = new ItemList(polygon.GetVertices().Count);
            paths.Add(path);

            foreach (Vector2 point in polygon.GetVertices())
            {
                path.Add(new Item(point.X, point.Y));
            }
        }

        UpdateMaxCoordinate();
    }

    public PathSet(List<Vector2> polygon)
    {
        ItemList path = new ItemList(polygon.Count());
        paths.Add(path);

        foreach (Vector2 point in polygon)
        {
            path.Add(new Item(point.X, point.Y));
        }

        UpdateMaxCoordinate();
    }

    public PathSet(List<List<Vector2>> polygons)
    {
        foreach (List<Vector2> polygon in polygons)
        {
            ItemList path = new ItemList(polygon.Count());
            paths.Add(path);

            foreach (Vector2 point in polygon)
            {
                path.Add(new Item(point.X, point.Y));
            }
        }

        UpdateMaxCoordinate();
    }

    public PathSet(List<Vector2> polygon, List<double> extra_data)
    {
        ItemList path = new ItemList(polygon.Count());
        paths.Add(path);
        // Copies extra_data, so later changes to the caller's list do not reach this set.
        extraData = new List<List<double>>() { new List<double>(extra_data) };

        foreach (Vector2 point in polygon)
        {
            path.Add(new Item(point.X, point.Y));
        }

        UpdateMaxCoordinate();
    }

    public int RingCount()
    {
        return paths.Count();
    }

    private void UpdateMaxCoordinate()
    {
        // A floor of 1e-9 keeps ClampPrecision from dividing by zero when the set is empty or
        // every coordinate is zero.
        maxCoordinate = 0.000000001;
        foreach (ItemList path in paths)
        {
            foreach (Item point in path)
            {
                maxCoordinate = Math.Max(maxCoordinate, Math.Abs(point.cib));
                maxCoordinate = Math.Max(maxCoordinate, Math.Abs(point.cic));
            }
        }
    }

    public Polygon GetRing(int polygonId)
    {
        // Returns null for an index past the end or for a ring with fewer than 3 points, since
        // that cannot form a polygon.
        if (paths.Count <= polygonId || paths[polygonId].Count < 3)
        {
            return null;
        }

        Polygon result = new Polygon();
        foreach (Item point in paths[polygonId])
        {
            result.AddVertex(new Vector2(point.cib, point.cic));
        }

        return result;
    }

    /// <summary>
    /// Converts data to plain lists of points.
    /// </summary>
    public List<List<Vector2>> ToPointLists()
    {
        var result = new List<List<Vector2>>();

        for (int pathId = 0; pathId < paths.Count(); pathId++)
        {
            result.Add(new List<Vector2>());
            for (int coordId = 0; coordId < paths[pathId].Count(); coordId++)
            {
                result[pathId].Add(new Vector2(paths[pathId][coordId].cib, paths[pathId][coordId].cic));
            }
        }

        return result;
    }

    private static Side ToSide(int fillMode)
    {
        // Only fill mode 2 selects NonZero; every other value, including 0 and 1, selects EvenOdd.
        if (fillMode == 2)
        {
            return Side.NonZero;
        }

        return Side.EvenOdd;
    }

    private static int ClampPrecision(PathSet set, int correctionPrecision)
    {
        // Caps the decimal places so that coordinates scaled by them stay near 1e12. Example:
        // maxCoordinate 1000 gives floor(log10(1e9)) = 9, so a request for 12 becomes 9; for an
        // empty set the cap is 21.
        int maxPrecision = (int)Math.Floor(Math.Log10(1e12 / set.maxCoordinate));
        return Math.Min(correctionPrecision, maxPrecision);
    }

    private static int ClampPrecision(PathSet first, PathSet second, int correctionPrecision)
    {
        double maxCoord = Math.Max(first.maxCoordinate, second.maxCoordinate);
        int maxPrecision = (int)Math.Floor(Math.Log10(1e12 / maxCoord));
        return Math.Min(correctionPrecision, maxPrecision);
    }

    /// <param name="closed">when set, the reference is added as closed paths and the second output of the clipper is returned</param>
    /// <param name="correctionPrecision">affects the X, Y coordinates of the resulting dataset, indicates number of decimal places</param>
    private PathSet Combine(PathSet reference, ClipType clipType, int fillMode, bool closed, int correctionPrecision)
    {
        var firstResult = new ValueList(0);
        var secondResult = new ValueList(0);

        // Both sets share one cap, based on whichever has the larger coordinate.
        correctionPrecision = ClampPrecision(this, reference, correctionPrecision);

        var clipper = new Clipper(correctionPrecision);
        // The reference is added as Subject with the caller's closed flag, and this set is added
        // as Clip with false, so for Difference the operand roles come from this order.
        clipper.PutRounded(reference.paths, Plane2.Subject, closed);
        clipper.PutRounded(paths, Plane2.Clip, false);
        clipper.TryCollect(clipType, ToSide(fillMode), firstResult, secondResult);

        // Without closed, the first output is returned; with it, the second.
        if (!closed)
        {
            return new PathSet(firstResult);
        }

        return new PathSet(secondResult);
    }

    public PathSet Union(PathSet reference, int fillMode, bool closed, int correctionPrecision)
    {
        return Combine(reference, ClipType.Union, fillMode, closed, correctionPrecision);
    }

    /// <param name="reference">!!Avoid if possible - too resource intensive!!</param>
    public PathSet Interpolate(PathSet reference, int fillMode, int correctionPrecision)
    {
        // The union is always run with closed false, so the first output of the Clipper supplies
        // the geometry.
        PathSet baseResult = Combine(reference, ClipType.Union, fillMode, false, correctionPrecision);

        var lines = new List<(Item p, double d, Item n, double nd)>();
        // Only rings that have extra data contribute edges, so a set without extra data adds none.
        CollectEdges(reference.paths, reference.extraData, lines);
        CollectEdges(paths, extraData, lines);

        var extra_data_list = new List<List<double>>();
        foreach (ItemList path in baseResult.paths)
        {
            var extra_data = new List<double>(path.Count);
            // Passes reference as o and this set as r, so exact-vertex and nearest-vertex lookups
            // try the reference first.
            extra_data.AddRange(path.Select(point => ComputeWeight(point, reference, this, lines)));
            extra_data_list.Add(extra_data);
        }

        return new PathSet(baseResult.paths, extra_data_list);
    }

    public PathSet Intersect(PathSet reference, int fillMode, bool closed, int correctionPrecision)
    {
        return Combine(reference, ClipType.Intersection, fillMode, closed, correctionPrecision);
    }

    public PathSet Subtract(PathSet reference, int fillMode, bool closed, int correctionPrecision)
    {
        return Combine(reference, ClipType.Difference, fillMode, closed, correctionPrecision);
    }

    public PathSet Offset(double delta, int correctionPrecision, OffsetJoin joinType, CornerStyle cornerStyle)
    {
        correctionPrecision = ClampPrecision(this, correctionPrecision);
        // The fixed 2d argument goes to bcl.InflatePaths together with the join type, the corner
        // style and the capped precision.
        return new PathSet(bcl.InflatePaths(paths, delta, joinType, cornerStyle, 2d, correctionPrecision));
    }

    public PathSet Simplify(int correctionPrecision)
    {
        correctionPrecision = ClampPrecision(this, correctionPrecision);
        ValueList current = paths;
        int previousCount;

        // Repeats a one-operand Difference with NonZero filling until the ring count stops
        // changing or drops to exactly one. Example: 3 rings, then 2, then 2 stops. The loop
        // always runs at least once.
        do
        {
            previousCount = current.Count;
            var clipper = new Clipper(correctionPrecision);
            clipper.PutRounded(current, Plane2.Subject, false);
            var result = new ValueList(0);
            clipper.TryCollect(ClipType.Difference, Side.NonZero, result);
            current = result;
        }
        while (current.Count != previousCount && current.Count != 1);

        return new PathSet(current);
    }

    public List<List<(Vector2 point, double projectedHeight)>> ToWeightedPoints()
    {
        var result = new List<List<(Vector2 point, double projectedHeight)>>();

        for (int polyIndex = 0; polyIndex < paths.Count; polyIndex++)
        {
            var polygon = new List<(Vector2 point, double projectedHeight)>();

            for (int pointIndex = 0; pointIndex < paths[polyIndex].Count; pointIndex++)
            {
                // Vertices without a matching extra value get a height of 0.
                var height = extraData != null && polyIndex < extraData.Count && pointIndex < extraData[polyIndex].Count
                    ? extraData[polyIndex][pointIndex]
                    : 0;

                polygon.Add((point: new Vector2(paths[polyIndex][pointIndex].cib, paths[polyIndex][pointIndex].cic), projectedHeight: height));
            }

            result.Add(polygon);
        }

        return result;
    }

    /// <summary>
    /// Collects the edges of every polygon together with the extra data of both end points.
    /// </summary>
    private static void CollectEdges(ValueList data, List<List<double>> extra, List<(Item p, double d, Item n, double nd)> lines)
    {
        // A set without extra data contributes no edges.
        if (extra == null)
        {
            return;
        }

        for (int i = 0; i < data.Count; i++)
        {
            // Rings after the last extra-data list are skipped.
            if (i >= extra.Count)
            {
                break;
            }

            var polygon = data[i];
            var extra_data = extra[i];

            for (int j = 0; j < polygon.Count; j++)
            {
                // The modulo adds the closing edge from the last vertex back to the first.
                // Example: 4 vertices give edges 0-1, 1-2, 2-3 and 3-0. With only 3 extra values,
                // the edges 2-3 and 3-0 are dropped because index 3 has no value.
                int k = (j + 1) % polygon.Count;

                if (j < extra_data.Count && k < extra_data.Count)
                {
                    lines.Add((polygon[j], extra_data[j], polygon[k], extra_data[k]));
                }
            }
        }
    }

    private static double ComputeWeight(Item p, PathSet o, PathSet r, List<(Item p, double d, Item n, double nd)> lines)
    {
        // Tolerance 1e-8 is used for vertex matching and edge projection alike.
        double? pDis = FindVertexWeight(p, o.paths, o.extraData, r.paths, r.extraData, 1e-08);

        if (pDis is null)
        {
            double? projection = ProjectOntoEdges(p, lines, 1e-08);
            if (projection is null)
            {
                // Reached only when the point is neither near an input vertex nor on an input
                // edge.
                return NearestVertexWeight(p, o, r);
            }
            else { return projection.GetValueOrDefault(); }
        }
        else { return pDis.GetValueOrDefault(); }
    }

    /// <summary>
    /// Returns the extra data of a vertex that matches the given point, looking in the first dataset and then in the second.
    /// </summary>
    private static double? FindVertexWeight(Item p, ValueList firstPaths, List<List<double>> firstData, ValueList secondPaths, List<List<double>> secondData, double tolerance)
    {
        var result = FindVertexWeightIn(p, firstPaths, firstData, tolerance);
        if (result.HasValue)
        {
            return result;
        }
        else
        {
            return FindVertexWeightIn(p, secondPaths, secondData, tolerance);
        }
    }

    private static double? FindVertexWeightIn(Item p, ValueList polygons, List<List<double>> extra_data, double tolerance)
    {
        if (extra_data is null)
        {
            return null;
        }

        for (int i = 0; i < polygons.Count && i < extra_data.Count; i++)
        {
            for (int j = 0; j < polygons[i].Count && j < extra_data[i].Count; j++)
            {
                // Matches within the tolerance on each axis separately, a square rather than a
                // circle, and returns the first match in ring then vertex order.
                if (Math.Abs(polygons[i][j].cib - p.cib) < tolerance && Math.Abs(polygons[i][j].cic - p.cic) < tolerance)
                {
                    return extra_data[i][j];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Interpolates the extra data along the first edge the point lies on.
    /// </summary>
    private static double? ProjectOntoEdges(Item p, List<(Item p, double d, Item n, double nd)> lines, double tolerance)
    {
        foreach (var line in lines)
        {
            double? projection = ProjectOntoSegment(p, line.p, line.n, tolerance);
            if (!projection.HasValue)
            {
                continue;
            }

            // Linear interpolation between the edge's end values. Example: edge (0,0)-(2,0) with
            // values 10 and 20, point (0.5,0): ratio 0.25 gives 12.5. Only the first edge that
            // accepts the point is used.
            return line.d + projection.Value * (line.nd - line.d);
        }

        return null;
    }

    /// <summary>
    /// Calculate the relative position of the projection of point on a line between p1 and p2.
    /// </summary>
    private static double? ProjectOntoSegment(Item p, Item p1, Item p2, double tolerance)
    {
        Vector2 p1Vec = new Vector2(p1.cib, p1.cic);
        Vector2 direction = new Vector2(p2.cib, p2.cic) - p1Vec;
        double lengthSquared = direction.LengthSquared();
        // Zero-length edges, such as the self-edge of a one-point ring, have no direction and are
        // rejected here.
        if (lengthSquared < tolerance * tolerance) // if both points are about the same -> line has no direction
        {
            return null;
        }
        Vector2 toPoint = new Vector2(p.cib - p1.cib, p.cic - p1.cic);
        // The ratio is the position of the perpendicular foot along the edge: 0 at p1 and 1 at p2.
        double ratio = toPoint.Dot(direction) / lengthSquared;
        if (ratio < -tolerance || ratio > 1 + tolerance) // point is beyond the line (not onto)
        {
            return null;
        }
        Vector2 projected = new Vector2(p1.cib, p1.cic) + direction * ratio;

        var pVec = new Vector2(p.cib, p.cic);
        // Points within range along the edge but farther than the tolerance from it are rejected.
        if (pVec.DistanceTo(projected) > tolerance)
        {
            return null;
        }

        // Clamped because the range check above lets the ratio exceed [0, 1] by up to the
        // tolerance.
        return Math.Max(0, Math.Min(1, ratio));
    }

    private static double NearestVertexWeight(Item p, PathSet o, PathSet r)
    {
        double result_f = double.MaxValue;
        // Stays 0 when neither set has extra data.
        double result = 0;

        UpdateNearestVertexWeight(p, o.paths, o.extraData, ref result_f, ref result);
        UpdateNearestVertexWeight(p, r.paths, r.extraData, ref result_f, ref result);

        return result;
    }

    private static void UpdateNearestVertexWeight(Item p, ValueList polygons, List<List<double>> extra_data, ref double minD, ref double result)
    {
        if (extra_data is null)
        {
            return;
        }

        for (int i = 0; i < polygons.Count && i < extra_data.Count; i++)
        {
            for (int j = 0; j < polygons[i].Count && j < extra_data[i].Count; j++)
            {
                double dX = polygons[i][j].cib - p.cib;
                double dY = polygons[i][j].cic - p.cic;
                // Squared distance is enough for comparison. The strict < keeps the first of
                // equally near vertices, so the reference set wins ties.
                double distance = dX * dX + dY * dY;

                if (distance < minD)
                {
                    minD = distance;
                    result = extra_data[i][j];
                }
            }
        }
    }
}
