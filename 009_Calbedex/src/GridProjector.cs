/*
 * Converts between sample coordinates and positions in a record's local 3D frame, using a
 * caller-supplied projection function pf(values, fromKey, toKey), a grid-based correction and the
 * record's metadata transform. ProjectSamples runs pf from LookupKey to the record's Unit, adds
 * the correction, shifts by Metadata Left/Top, scales by Right, rotates by Bottom, may swap axes
 * and scales by UnitFactor. UnprojectSamples and UnprojectPoint undo these steps in reverse order,
 * then call pf the other way. The correction comes from the record's Owner grid: a bounds test, a
 * cell search, then interpolation between the cell's four samples.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class GridProjector
{
    /// <summary>
    /// Passed to pf as the source system in ProjectSamples and as the target system in both
    /// unproject methods.
    /// </summary>
    public static readonly string LookupKey = StringTable.Get(1874178972);

    /// <summary>
    /// Returns one Vector32 per point in pf's result. A null or empty sample list returns an empty
    /// list without calling pf.
    /// </summary>
    public static List<Vector32> ProjectSamples(RecordInfo d, List<Vector2> ePts, Func<double[], string, string, double[]> pf, List<double?> eZ)
    {
        if (ePts == null || !ePts.Any()) return new List<Vector32>();

        // Each sample is flattened as Y then X, so two samples give [Y0, X0, Y1, X1].
        var gCoords = pf(ePts.SelectMany(doc => new double[] { doc.Y, doc.X }).ToArray(), LookupKey, d.Unit);

        // Values per point in pf's result. For 2 points, 4 values give 2, and 6 values give 3 with
        // the third ignored. Fewer values than points give 0, and the grouping then throws
        // DivideByZeroException.
        int size = gCoords.Length / ePts.Count;

        // Each consecutive run of size values becomes one point built from its first two entries,
        // using 0 where a group has only one entry.
        var p0 = gCoords.Select((e, i) => new { e, i })
            .GroupBy(e => e.i / size)
            .Select(u => new Vector2(u.ElementAtOrDefault(0)?.e ?? 0, u.ElementAtOrDefault(1)?.e ?? 0))
            .ToList();

        var l = new List<Vector32>();

        for (int i = 0; i < p0.Count; i++)
        {
            var northPoint = p0[i];
            // Uses the secondary grid and is looked up at the sample in the same Y, X order given
            // to pf, not at the projected point.
            var eastPoint = CrsCorrection(d.Owner, new Vector2(ePts[i].Y, ePts[i].X), true);
            // Null metadata means no offset and a scale of 1.
            var onProjectSite = (northPoint + eastPoint + new Vector2(d.Metadata?.Left ?? 0, d.Metadata?.Top ?? 0)) * (d.Metadata?.Right ?? 1);
            var onCommonEasting = ReverseRotTrans(d, onProjectSite);
            var pos = OrthogonalCrs(d, onCommonEasting) * d.UnitFactor;

            // Height is 0 when eZ is null, is shorter than the sample list, or holds null at this
            // index.
            var h = eZ == null || i >= eZ.Count ? 0 : eZ[i] ?? 0;

            // The plane point's Y is stored as negated Z, with the height in the middle component.
            l.Add(new Vector32(pos.X, h, -pos.Y));
        }

        return l;
    }

    /// <summary>
    /// Height is dropped; only the horizontal pair goes back through pf.
    /// </summary>
    public static List<Vector2> UnprojectSamples(RecordInfo r, List<Vector32> d, Func<double[], string, string, double[]> pf)
    {
        if (d == null || !d.Any()) return new List<Vector2>();

        var _ws = new List<Vector2>();

        foreach (var item in d)
        {
            // Undoes the Z negation and the UnitFactor scaling from ProjectSamples.
            var eRecord = new Vector2(item.X, -item.Z) * (1d / r.UnitFactor);
            // Swapping is its own inverse, so the same call undoes the forward swap.
            var n = OrthogonalCrs(r, eRecord);
            // RotTrans undoes ReverseRotTrans. The scale is then divided out before the offset is
            // subtracted, which reverses the forward order.
            var e1 = RotTrans(r, n) * (1d / (r.Metadata?.Right ?? 1)) - new Vector2(r.Metadata?.Left ?? 0, r.Metadata?.Top ?? 0);
            // Uses the primary grid, evaluated at the shifted point itself because the point
            // before correction is not known yet.
            var e0 = CrsCorrection(r.Owner, e1, false);
            var ee = e1 - e0;
            _ws.Add(ee);

        }

        double[] cws = _ws.SelectMany(w => new double[] { w.X, w.Y }).ToArray();

        var cps = pf(cws, r.Unit, LookupKey);

        // Swaps each returned pair in place before grouping, so values come out in the opposite
        // order to pf's output.
        ReorderPairs(cps);

        // Same grouping rule and zero-size behaviour as in ProjectSamples.
        int size = cps.Length / _ws.Count;

        return cps.Select((e, i) => new { e, i })
            .GroupBy(e => e.i / size)
            .Select(u => new Vector2(u.ElementAtOrDefault(0)?.e ?? 0, u.ElementAtOrDefault(1)?.e ?? 0))
            .ToList();
    }

    /// <summary>
    /// Swaps e[0] with e[1], e[2] with e[3], and so on. For example, [a, b, c] becomes [b, a, c],
    /// and an odd last value stays in place.
    /// </summary>
    private static void ReorderPairs(double[] e)
    {
        double _ = default;

        for (int i = 0; i < e.Length - 1; i += 2)
        {
            ref var k = ref e[i];
            ref var __ = ref e[i + 1];

            var u = e[i + 1];

            _ = u;

            var l = e[i];

            k = u;

            __ = l;
        }
    }

    /// <summary>
    /// Single-point form of UnprojectSamples for a point already in the plane: it neither divides
    /// by UnitFactor nor negates a coordinate. pf's result must hold at least two values, which
    /// come back swapped.
    /// </summary>
    public static Vector2 UnprojectPoint(RecordInfo r, Vector2 i, Func<double[], string, string, double[]> pf)
    {
        var l = OrthogonalCrs(r, i);

        var m = RotTrans(r, l) * (1d / (r.Metadata?.Right ?? 1)) - new Vector2(r.Metadata?.Left ?? 0, r.Metadata?.Top ?? 0);

        var k = m - CrsCorrection(r.Owner, m, false);

        var end = pf(new double[] { k.X, k.Y }, r.Unit, LookupKey);

        var so = new Vector2(end[1], end[0]);

        return so;
    }

    /// <summary>
    /// Rotates by minus Metadata.Bottom radians, using 0 when metadata is null. RotTrans rotates by
    /// plus the same angle, so each undoes the other: with pi/2, (1, 0) goes to (0, -1) and back.
    /// </summary>
    static Vector2 ReverseRotTrans(RecordInfo d, Vector2 p)
    {
        var E = d.Metadata?.Bottom ?? 0;
        var ii = p.X * Math.Cos(E) + p.Y * Math.Sin(E);
        var ti = p.Y * Math.Cos(E) - p.X * Math.Sin(E);
        return new Vector2(ii, ti);
    }

    static Vector2 RotTrans(RecordInfo h, Vector2 r)
    {
        var y = h.Metadata?.Bottom ?? 0;
        var w = r.X * Math.Cos(y) - r.Y * Math.Sin(y);
        var e = r.X * Math.Sin(y) + r.Y * Math.Cos(y);
        return new Vector2(w, e);
    }


    /// <summary>
    /// Swaps X and Y when Metadata.IsClipped is true. Null metadata leaves the point unchanged.
    /// </summary>
    static Vector2 OrthogonalCrs(RecordInfo d, Vector2 i)
    {
        var orthogonalCrs = d.Metadata?.IsClipped ?? false;
        if (orthogonalCrs)
        {
            return i.Swapped;
        }

        return i;
    }

    /// <summary>
    /// Returns zero when there is no grid, or when the point is not strictly inside the box spanned
    /// by the first and last samples. Otherwise it interpolates within the grid cell that contains
    /// lP.
    /// </summary>
    static Vector2 CrsCorrection(ItemBuckets pcs, Vector2 lP, bool isOpposite)
    {
        if (pcs == null) return new Vector2(0, 0);

        // These are the corner samples at row 0, column 0 and at row Index-1, column Offset-1,
        // which are the first and last array entries.
        var topLeft = position(pcs, 0, 0, isOpposite);
        var bottomRight = position(pcs, pcs.Index - 1, pcs.Offset - 1, isOpposite);

        if (Math.Max(topLeft.Position.X, bottomRight.Position.X) <= lP.X || Math.Min(topLeft.Position.X, bottomRight.Position.X) >= lP.X ||
            Math.Max(topLeft.Position.Y, bottomRight.Position.Y) <= lP.Y || Math.Min(topLeft.Position.Y, bottomRight.Position.Y) >= lP.Y)
        {
            return new Vector2(0, 0);
        }

        var rIdxs = findClosestPoints(pcs, lP.X, lP.Y, isOpposite);

        // The corners are passed in the order relativeness expects: the UpperX column first (upper
        // row, then lower row), then the LowerX column.
        var rsPos0 = position(pcs, rIdxs.UpperY, rIdxs.UpperX, isOpposite);
        var rsPos1 = position(pcs, rIdxs.LowerY, rIdxs.UpperX, isOpposite);
        var rsPos2 = position(pcs, rIdxs.UpperY, rIdxs.LowerX, isOpposite);
        var rsPos3 = position(pcs, rIdxs.LowerY, rIdxs.LowerX, isOpposite);

        return relativeness(lP.X, lP.Y, rsPos0, rsPos1, rsPos2, rsPos3);
    }

    /// <summary>
    /// Interpolates each Value component along Y within the UpperX column (t, b) and within the
    /// LowerX column (t2, b2), then blends the two columns by X weights averaged over the bottom
    /// and top edges. Example: with b at (0,0), t at (0,1), b2 at (1,0), t2 at (1,1) and the point
    /// at (0.25, 0.5), ary/2 is 0.75. Each result is then 0.75 times the t, b column value plus
    /// 0.25 times the t2, b2 one.
    /// </summary>
    static Vector2 relativeness(double i, double lP, CellSample t, CellSample b, CellSample t2, CellSample b2)
    {
        var yLeft = (t.Position.Y - lP) / (t.Position.Y - b.Position.Y) * b.Value.X + (lP - b.Position.Y) / (t.Position.Y - b.Position.Y) * t.Value.X;
        var yRight = (t.Position.Y - lP) / (t.Position.Y - b.Position.Y) * b.Value.Y + (lP - b.Position.Y) / (t.Position.Y - b.Position.Y) * t.Value.Y;
        var yRightTop = (t2.Position.Y - lP) / (t2.Position.Y - b2.Position.Y) * b2.Value.X + (lP - b2.Position.Y) / (t2.Position.Y - b2.Position.Y) * t2.Value.X;
        var yRightBottom = (t2.Position.Y - lP) / (t2.Position.Y - b2.Position.Y) * b2.Value.Y + (lP - b2.Position.Y) / (t2.Position.Y - b2.Position.Y) * t2.Value.Y;

        // Sums the weights toward the t, b column taken from the bottom and top edges; halving the
        // sum gives their mean.
        var ary = (b2.Position.X - i) / (b2.Position.X - b.Position.X) + (t2.Position.X - i) / (t2.Position.X - t.Position.X);

        var xAtLeft = ary / 2 * yLeft + ((i - b.Position.X) / (b2.Position.X - b.Position.X) + (i - t.Position.X) / (t2.Position.X - t.Position.X)) / 2 * yRightTop;
        var xAtRight = ary / 2 * yRight + ((i - b.Position.X) / (b2.Position.X - b.Position.X) + (i - t.Position.X) / (t2.Position.X - t.Position.X)) / 2 * yRightBottom;

        return new Vector2(xAtLeft, xAtRight);
    }

    /// <summary>
    /// Finds the row and column bounds of the cell whose four samples enclose (i, lP). It
    /// binary-searches rows in column 0, then columns in that row, checks the neighbours to pick a
    /// bracketing pair, and finally walks one cell at a time until the point is inside.
    /// </summary>
    static CellIndices findClosestPoints(ItemBuckets sCRS, double i, double lP, bool isOpposite)
    {
        // Initial bounds for rows and columns
        double minCol = 0;
        double maxCol = sCRS.Offset - 1;
        double minRow = 0;
        double maxRow = sCRS.Index - 1;

        int mid = 0;

        var s = new CellIndices();

        int m = 0;

        // Binary search for the row
        while (minRow < maxRow)
        {
            mid = (int)Math.Floor((minRow + maxRow) / 2);

            var n = position(sCRS, mid, m, isOpposite);

            // Moves to later rows while the sampled Y is above the target, so it expects Y to fall
            // as the row index grows.
            if (n.Position.Y > lP)
            {
                minRow = mid + 1;
            }
            else
            {
                maxRow = mid - 1;
            }
        }

        // mid is recomputed from the final bounds, which may differ from the last probe.
        mid = (int)Math.Floor((minRow + maxRow) / 2);

        // Binary search for the column
        while (minCol < maxCol)
        {
            m = (int)Math.Floor((minCol + maxCol) / 2);

            var n = position(sCRS, mid, m, isOpposite);

            // Columns follow the same pattern: the search moves to later columns while the sampled
            // X is above the target.
            if (n.Position.X > i) minCol = m + 1;
            else maxCol = m - 1;

        }

        m = (int)Math.Floor((minCol + maxCol) / 2);

        var op = position(sCRS, mid, m, isOpposite);

        // A neighbour is accepted if i lies between it and the found column, in either order. When
        // both neighbours pass, the later check wins. When neither passes, the indices keep their
        // zero defaults.
        if (m > 0)
        {
            var prevCol = position(sCRS, mid, m - 1, isOpposite);

            if ((op.Position.X >= i && i >= prevCol.Position.X) || (op.Position.X <= i && i <= prevCol.Position.X))
            {
                s.LowerX = m - 1;
                s.UpperX = m;
            }
        }

        if (m < sCRS.Offset - 1)
        {
            var nextCol = position(sCRS, mid, m + 1, isOpposite);

            if ((op.Position.X >= i && i >= nextCol.Position.X) || (op.Position.X <= i && i <= nextCol.Position.X))
            {
                s.LowerX = m;
                s.UpperX = m + 1;
            }
        }

        // Rows use the same either-order bracketing test against lP.
        if (mid > 0)
        {
            var prevRow = position(sCRS, mid - 1, m, isOpposite);

            if ((op.Position.Y >= lP && lP >= prevRow.Position.Y) || (op.Position.Y <= lP && lP <= prevRow.Position.Y))
            {
                s.LowerY = mid - 1;
                s.UpperY = mid;
            }
        }

        if (mid < sCRS.Index - 1)
        {
            var nextRow = position(sCRS, mid + 1, m, isOpposite);

            if ((op.Position.Y >= lP && lP >= nextRow.Position.Y) || (op.Position.Y <= lP && lP <= nextRow.Position.Y))
            {
                s.LowerY = mid;
                s.UpperY = mid + 1;
            }
        }

        var loc = new Vector2(i, lP);

        // Each pass shifts the cell one step across the first edge that gives a negative cross
        // product. The walk stops when no edge does.
        while (true)
        {
            var tl = position(sCRS, s.UpperY, s.UpperX, isOpposite);
            var bl = position(sCRS, s.LowerY, s.UpperX, isOpposite);
            var tr = position(sCRS, s.UpperY, s.LowerX, isOpposite);
            var br = position(sCRS, s.LowerY, s.LowerX, isOpposite);

            if (crossProduct(bl, br, loc) < 0)
            {
                s.LowerY--;
                s.UpperY--;
            }
            else if (crossProduct(br, tr, loc) < 0)
            {
                s.LowerX--;
                s.UpperX--;
            }
            else if (crossProduct(tr, tl, loc) < 0)
            {
                s.LowerY++;
                s.UpperY++;
            }
            else if (crossProduct(tl, bl, loc) < 0)
            {
                s.LowerX++;
                s.UpperX++;
            }
            else break;
        }

        return s;
    }

    /// <summary>
    /// Returns the cross product of (a - b) with (point - b). findClosestPoints treats a negative
    /// value as the point lying outside that edge.
    /// </summary>
    static double crossProduct(CellSample a, CellSample b, Vector2 point)
    {
        var v1 = a.Position - b.Position;
        var v3 = point - b.Position;
        return Vector2.Cross(v1, v3);
    }

    /// <summary>
    /// Maps row axi and column yaxis to the flat index Index * yaxis + axi, so each column holds
    /// Index consecutive samples. isOpposite selects SecondaryItems instead of PrimaryItems.
    /// </summary>
    static CellSample position(ItemBuckets p, int axi, int yaxis, bool isOpposite)
    {
        Margins posData = isOpposite
            ? p.SecondaryItems[(p.Index * yaxis) + axi]
            : p.PrimaryItems[(p.Index * yaxis) + axi];

        var xxx = new CellSample
        {
            Value = new Vector2(posData.Bottom, posData.Left),
            Position = new Vector2(posData.Top, posData.Right),
        };
        return xxx;
    }

    /// <summary>
    /// One grid sample: Value is the correction it carries and Position is where it sits.
    /// </summary>
    private struct CellSample
    {
        public Vector2 Value;
        public Vector2 Position;
    }

    /// <summary>
    /// Row (Y) and column (X) bounds of one grid cell.
    /// </summary>
    private struct CellIndices
    {
        public int LowerY;
        public int LowerX;
        public int UpperY;
        public int UpperX;
    }
}
