/*
 * Holds a list of 2D rings (Vector2D paths) plus optional per-vertex Z values, and runs boolean
 * combinations, offsetting and repeated union on them through PolygonRounder and
 * MathHelpers.InflatePaths. Every constructor ends by calling UpdateDimensionScale, and
 * LimitPrecision later uses that value to cut the requested decimal digits so scaled coordinates
 * stay near 1e12. Combine always passes the argument set as subject and this set as clip, and
 * returns either the closed or the open output. IntersectWithValues adds a Z-recovery pass after
 * intersecting: each output vertex takes its Z from a coinciding input vertex, else from an input
 * edge it lies on, else from the nearest input vertex.
 */
using System;
using System.Collections.Generic;
using System.Linq;

// Set of 2D polygon rings with boolean and offset operations whose precision is limited by the coordinate magnitude.
internal sealed class PolygonSet
{
    /// <summary>
    /// The 1e-9 floor keeps 1e12 / dimensionScale in LimitPrecision finite; for an empty set or
    /// all-zero coordinates that gives floor(log10(1e21)) = 21 digits.
    /// </summary>
    private double dimensionScale = 1e-09;

    /// <summary>
    /// Null unless a Z-carrying constructor set it; the readers below treat null, missing rows or
    /// short rows as absent Z rather than indexing past them.
    /// </summary>
    private System.Collections.Generic.List<System.Collections.Generic.List<double>> zValues;

    /// <summary>
    /// Starts as an empty collection so the public constructors can Add rings directly; the private
    /// constructors replace it with the given collection.
    /// </summary>
    private RowCollection paths = new RowCollection(0);

    private PolygonSet(RowCollection rows)
    {
        // The given collection is stored as is, not copied, so the result sets built in Combine
        // and ErodeRings own their output rows.
        paths = rows;
        UpdateDimensionScale();
    }

    private PolygonSet(RowCollection rows, System.Collections.Generic.List<System.Collections.Generic.List<double>> zRows)
    {
        paths = rows;
        zValues = zRows;
        UpdateDimensionScale();
    }

    public PolygonSet(Polygon poly)
    {
        FormattedList path = new FormattedList(poly.GetVertices().Count);
        paths.Add(path);
        foreach (Vector2 point in poly.GetVertices())
        {
            path.Add(new Vector2D(point.X, point.Y));
        }
        UpdateDimensionScale();
    }

    public PolygonSet(System.Collections.Generic.List<Polygon> polys)
    {
        FormattedList path = default(FormattedList);
        foreach (Polygon poly in polys)
        {
            // Each polygon becomes its own ring in input order, so ring i matches polys[i]; an
            // empty list gives a set with no rings.
            path = new FormattedList(poly.GetVertices().Count);
            paths.Add(path);
            foreach (Vector2 point in poly.GetVertices())
            {
                path.Add(new Vector2D(point.X, point.Y));
            }
        }
        UpdateDimensionScale();
    }

    public PolygonSet(System.Collections.Generic.List<Vector2> poly)
    {
        FormattedList path = new FormattedList(poly.Count);
        paths.Add(path);
        foreach (Vector2 point in poly)
        {
            path.Add(new Vector2D(point.X, point.Y));
        }
        UpdateDimensionScale();
    }

    public PolygonSet(System.Collections.Generic.List<System.Collections.Generic.List<Vector2>> polys)
    {
        FormattedList path = default(FormattedList);
        foreach (System.Collections.Generic.List<Vector2> poly in polys)
        {
            path = new FormattedList(poly.Count);
            paths.Add(path);
            foreach (Vector2 point in poly)
            {
                path.Add(new Vector2D(point.X, point.Y));
            }
        }
        UpdateDimensionScale();
    }

    // Stores a Z value per vertex alongside the 2D geometry, indexed [polygonIndex][vertexIndex].
    // The Z values don't affect the clipping geometry.
    public PolygonSet(System.Collections.Generic.List<Vector2> poly, System.Collections.Generic.List<double> zPerVertex)
    {
        FormattedList path = new FormattedList(poly.Count);
        paths.Add(path);
        // The Z list is copied, and its length is not checked against the vertex count; readers
        // fall back when a vertex has no Z entry.
        zValues = new System.Collections.Generic.List<System.Collections.Generic.List<double>>
        {
            new System.Collections.Generic.List<double>(zPerVertex)
        };
        foreach (Vector2 point in poly)
        {
            path.Add(new Vector2D(point.X, point.Y));
        }
        UpdateDimensionScale();
    }

    public int RingCount()
    {
        return paths.Count();
    }

    // Records the largest absolute coordinate of all rings
    private void UpdateDimensionScale()
    {
        // Resetting first keeps an earlier, larger scale from surviving; for points (3, -7) and
        // (2, 5) the result is 7.
        this.dimensionScale = 1e-09;

        foreach (FormattedList path in paths)
        {
            foreach (Vector2D pt in path)
            {
                this.dimensionScale = Math.Max(this.dimensionScale, Math.Abs(pt.X));
                this.dimensionScale = Math.Max(this.dimensionScale, Math.Abs(pt.Y));
            }
        }
    }

    // Gets a single path back as a polygon.
    public Polygon ExtractRing(int i)
    {
        // Returns null when i is past the last ring or the ring has fewer than three vertices.
        if (this.paths.Count <= i || this.paths[i].Count < 3) return null;

        Polygon res = new Polygon();
        foreach (Vector2D point in this.paths[i])
        {
            res.AddVertex(new Vector2(point.X, point.Y));
        }
        return res;
    }

    // Gets all paths back as a list of polygons.
    public System.Collections.Generic.List<System.Collections.Generic.List<Vector2>> ToNestedPoints()
    {
        System.Collections.Generic.List<System.Collections.Generic.List<Vector2>> result = new System.Collections.Generic.List<System.Collections.Generic.List<Vector2>>();
        // Unlike ExtractRing, every ring is returned, including ones with fewer than three
        // vertices, and Z values are dropped.
        for (int i = 0; i < this.paths.Count(); i++)
        {
            result.Add(new System.Collections.Generic.List<Vector2>());
            for (int j = 0; j < this.paths[i].Count(); j++)
            {
                result[i].Add(new Vector2(this.paths[i][j].X, this.paths[i][j].Y));
            }
        }
        return result;
    }

    // Translates int to fill rule
    private static FillRule ToFillRule(int mode)
    {
        if (mode == 0) return FillRule.EvenOdd;
        if (mode == 1) return FillRule.EvenOdd;
        if (mode == 2) return FillRule.NonZero;
        return FillRule.EvenOdd;
    }

    // Caps the requested decimal precision so that scaled coordinates stay below 1e12:
    // min(maxScale, floor(log10(1e12 / maxCoord))).
    private static int LimitPrecision(PolygonSet self, int maxScale)
    {
        // Example: a largest coordinate of 5000 gives 1e12 / 5000 = 2e8, log10 = 8.3, so 8 digits;
        // a request of 10 is lowered to 8, a request of 4 stays 4.
        int digits = (int)Math.Floor(Math.Log10(1e12 / self.dimensionScale));
        return Math.Min(maxScale, digits);
    }

    private static int LimitPrecision(PolygonSet self, PolygonSet clip, int maxScale)
    {
        // The larger scale of the two sets decides, so both inputs fit once scaled; above 1e12 the
        // log turns negative and the digit count goes below zero.
        double bound = Math.Max(self.dimensionScale, clip.dimensionScale);
        int digits = (int)Math.Floor(Math.Log10(1e12 / bound));
        return Math.Min(maxScale, digits);
    }

    // Boolean operation with the other set as subject and this set as clip.
    private PolygonSet Combine(PolygonSet other, BooleanOp op, int fillMode, bool openSubject, int precision)
    {
        // Both outputs are filled by TryGetPairs, but only one is kept, chosen by openSubject.
        RowCollection closedResult = new RowCollection(0);
        RowCollection openResult = new RowCollection(0);
        precision = LimitPrecision(this, other, precision);

        PolygonRounder rounder = new PolygonRounder(precision);
        // Subject and clip order matters for Difference: the result is the argument set minus this
        // set.
        rounder.AddCurve(other.paths, PolyType.Subject, openSubject);
        rounder.AddCurve(paths, PolyType.Clip, false);
        rounder.TryGetPairs(op, ToFillRule(fillMode), closedResult, openResult);
        // With an open subject only the open output is returned, so any closed output is
        // discarded.
        if (!openSubject) return new PolygonSet(closedResult);
        else return new PolygonSet(openResult);
    }

    public PolygonSet Intersect(PolygonSet other, int fillMode, bool openSubject, int precision)
    {
        return Combine(other, BooleanOp.Intersection, fillMode, openSubject, precision);
    }

    public PolygonSet IntersectWithValues(PolygonSet other, int fillMode, int precision)
    {
        // Copy of this used inside the lambda below.
        PolygonSet self = this;
        PolygonSet resultSet = Combine(other, BooleanOp.Intersection, fillMode, false, precision);
        // Collects the Z-carrying edges of both inputs, then gives each result vertex the Z of
        // a matching input vertex, of the edge it lies on, or else of the nearest input vertex.
        var zTable = new System.Collections.Generic.List<(Vector2D pt, double z, Vector2D pt2, double z2)>();
        // The argument set's edges go in first, and InterpolateAlongEdges takes the first edge
        // that matches, so they win when edges of both sets fit.
        CollectEdges(other.paths, other.zValues, zTable);
        CollectEdges(paths, zValues, zTable);

        var resultZ = new System.Collections.Generic.List<System.Collections.Generic.List<double>>();
        foreach (var path in resultSet.paths)
        {
            var zls = new System.Collections.Generic.List<double>(path.Count);
            // InterpolateZ receives the argument set in its self slot, so its vertices are
            // searched before this set's in both the exact and the nearest-vertex steps.
            zls.AddRange(path.Select(pt => InterpolateZ(pt, other, self, zTable)));
            resultZ.Add(zls);
        }
        // Reuses the intersection rings with one Z row per ring, each as long as its ring.
        return new PolygonSet(resultSet.paths, resultZ);
    }

    public PolygonSet Difference(PolygonSet other, int fillMode, bool openSubject, int precision)
    {
        return Combine(other, BooleanOp.Difference, fillMode, openSubject, precision);
    }

    public PolygonSet Union(PolygonSet other, int fillMode, bool openSubject, int precision)
    {
        return Combine(other, BooleanOp.Union, fillMode, openSubject, precision);
    }

    // Offsets all rings by the given distance.
    public PolygonSet Offset(double delta, int precision, Clipper2Lib.JoinType joinType, Clipper2Lib.EndType endType)
    {
        // Precision is limited by this set's coordinates alone; 2.0 is passed to InflatePaths
        // along with the join and end types.
        precision = LimitPrecision(this, precision);
        return new PolygonSet(MathHelpers.InflatePaths(paths, delta, joinType, endType, 2.0, precision));
    }

    public PolygonSet ErodeRings(int precision)
    {
        precision = LimitPrecision(this, precision);
        var current = paths;
        // Repeatedly unites the rings until their count stops changing or a single ring remains.
        int previousCount;
        do
        {
            // Example: three overlapping rings united into two, then two again, stops after the
            // second pass; an empty set stops after one pass since 0 equals 0.
            previousCount = current.Count;
            var rounder = new PolygonRounder(precision);
            rounder.AddCurve(current, PolyType.Subject, false);
            var united = new RowCollection(0);
            // Only closed output is taken, with the NonZero fill rule.
            rounder.TryGetPoints(BooleanOp.Union, FillRule.NonZero, united);
            current = united;
        }
        while (current.Count != previousCount && current.Count != 1);
        // Z values are not carried into the eroded result.
        return new PolygonSet(current);
    }

    public System.Collections.Generic.List<System.Collections.Generic.List<System.ValueTuple<Vector2, double>>> ToValuedPoints()
    {
        System.Collections.Generic.List<System.Collections.Generic.List<System.ValueTuple<Vector2, double>>> result = new System.Collections.Generic.List<System.Collections.Generic.List<System.ValueTuple<Vector2, double>>>();
        for (int i = 0; i < this.paths.Count; i++)
        {
            System.Collections.Generic.List<System.ValueTuple<Vector2, double>> region = new System.Collections.Generic.List<System.ValueTuple<Vector2, double>>();
            for (int j = 0; j < this.paths[i].Count; j++)
            {
                // Vertices without a stored Z are reported with 0.0.
                double z = (this.zValues != null && i < this.zValues.Count && j < this.zValues[i].Count)
                    ? this.zValues[i][j] : 0.0;
                region.Add((new Vector2(this.paths[i][j].X, this.paths[i][j].Y), z));
            }
            result.Add(region);
        }
        return result;
    }

    // Collects each edge of the rings together with the Z values at both of its ends.
    private static void CollectEdges(
        RowCollection rows,
        System.Collections.Generic.List<System.Collections.Generic.List<double>> zRows,
        System.Collections.Generic.List<System.ValueTuple<Vector2D, double, Vector2D, double>> zl)
    {
        // Without Z data no edges are added, so edge interpolation can never match for this set.
        if (zRows == null) return;
        for (int i = 0; i < rows.Count; i++)
        {
            // Rings beyond the last Z row are skipped.
            if (i >= zRows.Count) break;
            FormattedList path = rows[i];
            System.Collections.Generic.List<double> zRow = zRows[i];
            for (int j = 0; j < path.Count; j++)
            {
                // The modulo joins the last vertex back to the first; a one-vertex ring yields a
                // zero-length edge that ProjectOntoEdge later rejects as degenerate.
                int nextP = (j + 1) % path.Count;
                // An edge is recorded only when both its ends have a Z entry.
                if (j < zRow.Count && nextP < zRow.Count)
                    zl.Add((path[j], zRow[j], path[nextP], zRow[nextP]));
            }
        }
    }

    // Returns the Z value at an output vertex: the Z of an input vertex within 1e-8, else the Z
    // interpolated along an input edge within 1e-8, else the Z of the nearest input vertex.
    private static double InterpolateZ(Vector2D pt, PolygonSet self, PolygonSet other, System.Collections.Generic.List<System.ValueTuple<Vector2D, double, Vector2D, double>> zl)
    {
        // The 1e-8 tolerance is absolute in coordinate units and does not scale with
        // dimensionScale.
        var exactZ = FindExactZ(pt, self.paths, self.zValues, other.paths, other.zValues, 1e-08);
        if (exactZ.HasValue) return exactZ.Value;
        var edgeZ = InterpolateAlongEdges(pt, zl, 1e-08);
        if (edgeZ.HasValue) return edgeZ.Value;
        // Reached when no Z-carrying vertex or edge is near; returns 0 when neither set has Z
        // data.
        return NearestVertexZ(pt, self, other);
    }

    private static double? FindExactZ(
        Vector2D pt,
        RowCollection firstRows,
        System.Collections.Generic.List<System.Collections.Generic.List<double>> firstZ,
        RowCollection secondRows,
        System.Collections.Generic.List<System.Collections.Generic.List<double>> secondZ,
        double epsilon)
    {
        // The first collection wins when a point coincides with vertices of both.
        double? z = FindExactZInPaths(pt, firstRows, firstZ, epsilon);
        if (z.HasValue) return z;
        return FindExactZInPaths(pt, secondRows, secondZ, epsilon);
    }

    private static double? FindExactZInPaths(Vector2D pt, RowCollection rows, System.Collections.Generic.List<System.Collections.Generic.List<double>> zRows, double epsilon)
    {
        if (zRows == null) return null;
        for (int i = 0; i < rows.Count && i < zRows.Count; i++)
        {
            for (int j = 0; j < rows[i].Count && j < zRows[i].Count; j++)
            {
                // The test is per axis, a square of side 2e-8 around the point, not a Euclidean
                // distance.
                if (Math.Abs(rows[i][j].X - pt.X) < epsilon && Math.Abs(rows[i][j].Y - pt.Y) < epsilon)
                    return zRows[i][j];
            }
        }
        return null;
    }

    // Interpolates Z along the first edge that passes within epsilon of the point.
    private static double? InterpolateAlongEdges(Vector2D pt, System.Collections.Generic.List<System.ValueTuple<Vector2D, double, Vector2D, double>> cg, double epsilon)
    {
        foreach (var zTuple in cg)
        {
            var t = ProjectOntoEdge(pt, zTuple.Item1, zTuple.Item3, epsilon);
            if (!t.HasValue) continue;
            // Linear interpolation: an edge with Z 10 at its start and 20 at its end, hit at t =
            // 0.25, gives 12.5.
            return zTuple.Item2 + t.Value * (zTuple.Item4 - zTuple.Item2);
        }
        // default for double? is null, which tells InterpolateZ to fall back to the nearest
        // vertex.
        return default;
    }

    // Returns parameter t in [0,1] where t=0 is at start, t=1 is at end.
    // Returns null for a degenerate edge or if the point lies farther than calcEpsilon from the edge.
    private static double? ProjectOntoEdge(Vector2D e, Vector2D o, Vector2D end, double calcEpsilon)
    {
        Vector2 t = new Vector2(o.X, o.Y);
        Vector2 s = new Vector2(end.X, end.Y) - t;
        // Despite its name, perpDistSq holds the squared length of the edge vector s.
        double perpDistSq = s.LengthSquared();
        // Edges shorter than epsilon are rejected so the division below cannot blow up.
        if (perpDistSq < calcEpsilon * calcEpsilon) return default;
        Vector2 f = new Vector2(e.X - o.X, e.Y - o.Y);
        // verticalDist is the projection parameter dot(f, s) / |s|^2; for an edge from (0,0) to
        // (4,0) and point (1, 1e-9) it is 0.25.
        double verticalDist = f.Dot(s) / perpDistSq;
        // Allows epsilon of overshoot past either end so points at the edge's ends still match.
        if (verticalDist < -calcEpsilon || verticalDist > 1.0 + calcEpsilon) return default;
        Vector2 n = new Vector2(o.X, o.Y) + s * verticalDist;
        Vector2 m = new Vector2(e.X, e.Y);
        // Compares the point with its projected foot n; more than epsilon away means it is not on
        // the edge.
        if (m.DistanceTo(n) > calcEpsilon) return default;
        // Clamped to [0,1] so a slight overshoot never extrapolates Z beyond the end values.
        return System.Math.Max(0, System.Math.Min(1, verticalDist));
    }

    private static double NearestVertexZ(Vector2D pt, PolygonSet self, PolygonSet other)
    {
        // Starts at MaxValue so the first vertex with Z always wins; result stays 0 if no vertex
        // has Z.
        double bestDist = double.MaxValue;
        double result = 0;
        NearestVertexZInPaths(pt, self.paths, self.zValues, ref bestDist, ref result);
        NearestVertexZInPaths(pt, other.paths, other.zValues, ref bestDist, ref result);
        return result;
    }

    private static void NearestVertexZInPaths(Vector2D pt, RowCollection rows, System.Collections.Generic.List<System.Collections.Generic.List<double>> zRows, ref double bestDist, ref double result)
    {
        if (zRows == null) return;
        for (int i = 0; i < rows.Count; i++)
        {
            if (i >= zRows.Count) break;
            for (int j = 0; j < rows[i].Count; j++)
            {
                if (j >= zRows[i].Count) break;
                double dx = rows[i][j].X - pt.X;
                double dy = rows[i][j].Y - pt.Y;
                double distSqr = dx * dx + dy * dy;
                // Strict comparison keeps the earlier vertex on equal distances, so the first set
                // searched wins ties.
                if (distSqr < bestDist)
                {
                    bestDist = distSqr;
                    result = zRows[i][j];
                }
            }
        }
    }
}
