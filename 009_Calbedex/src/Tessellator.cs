using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// How a contour is taken as it is added (default: as given).
/// </summary>
internal enum RouteGoal
{
    Original,
}

/// <summary>
/// The output of the tessellator (default: polygons of at most the given vertex count).
/// </summary>
internal enum TessellationOutput
{
    Polygons,
}

/// <summary>
/// Tessellates contours into triangles: contours are added with AddContour, Tessellate fills the
/// inside (contours nested an odd number of times are holes), GetVertices gives the merged vertices,
/// GetElements the vertex indices of each polygon (padded with -1 up to the polygon size) and
/// GetElementCount the polygon count.
/// </summary>
internal sealed class Tessellator
{
    private readonly List<LabeledValue[]> contours = new List<LabeledValue[]>();
    private LabeledValue[] vertices = new LabeledValue[0];
    private int[] elements = new int[0];
    private int elementCount;

    public LabeledValue[] GetVertices() => vertices;

    public int[] GetElements() => elements;

    public int GetElementCount() => elementCount;

    public void AddContour(LabeledValue[] contour, RouteGoal goal)
    {
        contours.Add((LabeledValue[])contour.Clone());
    }

    public void Tessellate(CompareKind rule, TessellationOutput type, int polySize, ScriptInvoker combine, FloatVector3 normal)
    {
        // Coincident points are merged into one vertex; the first one's value is kept.
        var merged = new List<LabeledValue>();
        var lookup = new Dictionary<(float, float, float), int>();
        var rings = new List<int[]>();
        foreach (var contour in contours.Where(c => c.Length >= 3))
        {
            var ring = new List<int>();
            foreach (var v in contour)
            {
                var key = (v.Key.X, v.Key.Y, v.Key.Z);
                if (!lookup.TryGetValue(key, out int at))
                {
                    at = merged.Count;
                    lookup[key] = at;
                    merged.Add(v);
                }
                if (ring.Count == 0 || ring[ring.Count - 1] != at)
                    ring.Add(at);
            }
            if (ring.Count > 1 && ring[0] == ring[ring.Count - 1])
                ring.RemoveAt(ring.Count - 1);
            if (ring.Count >= 3)
                rings.Add(ring.ToArray());
        }

        // The points are projected on the plane across the normal (Newell's normal when none is given).
        double nx = normal.X, ny = normal.Y, nz = normal.Z;
        if (nx == 0 && ny == 0 && nz == 0)
            foreach (var ring in rings)
                for (int i = 0; i < ring.Length; i++)
                {
                    var a = merged[ring[i]].Key;
                    var b = merged[ring[(i + 1) % ring.Length]].Key;
                    nx += (a.Y - b.Y) * (a.Z + b.Z);
                    ny += (a.Z - b.Z) * (a.X + b.X);
                    nz += (a.X - b.X) * (a.Y + b.Y);
                }
        int drop = Math.Abs(nx) >= Math.Abs(ny) && Math.Abs(nx) >= Math.Abs(nz) ? 0 : Math.Abs(ny) >= Math.Abs(nz) ? 1 : 2;
        var pts = merged.Select(v => drop == 0 ? (v.Key.Y, v.Key.Z) : drop == 1 ? (v.Key.Z, v.Key.X) : ((double)v.Key.X, (double)v.Key.Y)).ToList();

        // Depth = how many other contours hold the contour's first point; even depths are filled.
        var depth = rings.Select((r, i) => rings.Where((o, j) => j != i && Inside(pts, o, pts[r[0]])).Count()).ToArray();
        var triangles = new List<int>();
        for (int i = 0; i < rings.Count; i++)
        {
            if (depth[i] % 2 != 0)
                continue;
            var outer = Oriented(pts, rings[i], true);
            var holes = Enumerable.Range(0, rings.Count)
                .Where(j => depth[j] == depth[i] + 1 && Inside(pts, rings[i], pts[rings[j][0]]))
                .Select(j => Oriented(pts, rings[j], false))
                .OrderByDescending(h => h.Max(p => pts[p].Item1)).ToList();
            foreach (var hole in holes)
                outer = Bridge(pts, outer, hole, holes);
            Clip(pts, outer, triangles);
        }

        vertices = merged.ToArray();
        elementCount = triangles.Count / 3;
        var size = Math.Max(3, polySize);
        elements = new int[elementCount * size];
        for (int t = 0; t < elementCount; t++)
            for (int k = 0; k < size; k++)
                elements[t * size + k] = k < 3 ? triangles[t * 3 + k] : -1;
    }

    private static double Cross((double, double) o, (double, double) a, (double, double) b)
    {
        return (a.Item1 - o.Item1) * (b.Item2 - o.Item2) - (a.Item2 - o.Item2) * (b.Item1 - o.Item1);
    }

    private static bool Inside(List<(double, double)> pts, int[] ring, (double, double) p)
    {
        bool inside = false;
        for (int i = 0, j = ring.Length - 1; i < ring.Length; j = i++)
        {
            var a = pts[ring[i]];
            var b = pts[ring[j]];
            if ((a.Item2 > p.Item2) != (b.Item2 > p.Item2)
                && p.Item1 < (b.Item1 - a.Item1) * (p.Item2 - a.Item2) / (b.Item2 - a.Item2) + a.Item1)
                inside = !inside;
        }
        return inside;
    }

    private static List<int> Oriented(List<(double, double)> pts, int[] ring, bool counterClockwise)
    {
        double area = 0;
        for (int i = 0, j = ring.Length - 1; i < ring.Length; j = i++)
            area += (pts[ring[j]].Item1 - pts[ring[i]].Item1) * (pts[ring[j]].Item2 + pts[ring[i]].Item2);
        var list = ring.ToList();
        if ((area > 0) != counterClockwise)
            list.Reverse();
        return list;
    }

    private static bool Crosses((double, double) p, (double, double) q, (double, double) a, (double, double) b)
    {
        double d1 = Cross(p, q, a), d2 = Cross(p, q, b), d3 = Cross(a, b, p), d4 = Cross(a, b, q);
        return ((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0));
    }

    /// <summary>
    /// Joins a hole to the outline by a two-way cut from the hole's rightmost point to the nearest
    /// outline point that the cut reaches without crossing an edge.
    /// </summary>
    private static List<int> Bridge(List<(double, double)> pts, List<int> outer, List<int> hole, List<List<int>> holes)
    {
        int m = hole.IndexOf(hole.OrderByDescending(p => pts[p].Item1).First());
        var mp = pts[hole[m]];
        int best = -1;
        double bestDistance = double.MaxValue;
        for (int i = 0; i < outer.Count; i++)
        {
            var p = pts[outer[i]];
            double d = (p.Item1 - mp.Item1) * (p.Item1 - mp.Item1) + (p.Item2 - mp.Item2) * (p.Item2 - mp.Item2);
            if (d >= bestDistance || Blocked(pts, outer, mp, p) || holes.Any(h => Blocked(pts, h, mp, p)))
                continue;
            best = i;
            bestDistance = d;
        }
        if (best < 0)
            best = 0;
        var result = outer.Take(best + 1).ToList();
        for (int k = 0; k <= hole.Count; k++)
            result.Add(hole[(m + k) % hole.Count]);
        result.AddRange(outer.Skip(best));
        return result;
    }

    private static bool Blocked(List<(double, double)> pts, List<int> ring, (double, double) p, (double, double) q)
    {
        for (int i = 0; i < ring.Count; i++)
            if (Crosses(p, q, pts[ring[i]], pts[ring[(i + 1) % ring.Count]]))
                return true;
        return false;
    }

    /// <summary>
    /// Ear clipping of a counter-clockwise outline; collinear corners are dropped without a triangle.
    /// </summary>
    private static void Clip(List<(double, double)> pts, List<int> ring, List<int> triangles)
    {
        var list = new List<int>(ring);
        int misses = 0, i = 0;
        while (list.Count >= 3)
        {
            int n = list.Count;
            int a = list[(i + n - 1) % n], b = list[i % n], c = list[(i + 1) % n];
            double cross = Cross(pts[a], pts[b], pts[c]);
            bool ear = cross > 0 && !list.Any(v => v != a && v != b && v != c
                && !pts[v].Equals(pts[a]) && !pts[v].Equals(pts[b]) && !pts[v].Equals(pts[c])
                && Cross(pts[a], pts[b], pts[v]) >= 0 && Cross(pts[b], pts[c], pts[v]) >= 0 && Cross(pts[c], pts[a], pts[v]) >= 0);
            if (ear || cross == 0 || misses >= n)
            {
                if (cross != 0)
                    triangles.AddRange(new[] { a, b, c });
                list.RemoveAt(i % n);
                misses = 0;
                i = i % n == 0 ? 0 : i % n - 1;
                if (i < 0) i = 0;
                continue;
            }
            misses++;
            i = (i + 1) % n;
        }
    }
}
