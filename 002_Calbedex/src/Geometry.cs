/// <summary>
/// Holds 2D geometry helpers for ProjectInfo2 points and PointD vectors: turn and dot products,
/// line intersection, segment intersection tests, closest point on a segment, and point-in-polygon
/// classification. Products are taken in double, and SegmentsIntersect and ClassifyPoint are built
/// on Cross. TryIntersectLines rounds its double result back to whole coordinates through
/// ToLongCoordinate, which returns long.MaxValue as an out-of-range marker that the caller then
/// checks.
/// </summary>
[ApplyLevel((byte)1)] [Mode((byte)0)]
internal static class Geometry
{
    private static readonly string rangeErrorMessage = StringResolver.ResolveString(-1736853671);

    internal static void ValidateRange(int value)
    {
        // Accepts -8 through 8 inclusive and throws a fixed message for anything else.
        if (value < -8 || value > 8)
        {
            throw new System.Exception(rangeErrorMessage);
        }
    }

    internal static bool IsNearZero(double value)
    {
        // The tolerance is an absolute 1e-12 and does not scale with the magnitude of value.
        return System.Math.Abs(value) <= 1e-12;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal static double Cross(ProjectInfo2 pt1, ProjectInfo2 pt2, ProjectInfo2 pt3)
    {
        return 
            (double)(pt2.X - pt1.X) * (pt3.Y - pt2.Y) 
            - (double)(pt2.Y - pt1.Y) * (pt3.X - pt2.X);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal static double Dot(ProjectInfo2 pt1, ProjectInfo2 pt2, ProjectInfo2 pt3)
    {
        return 
            (double)(pt2.X - pt1.X) * (pt3.X - pt2.X) 
            + (double)(pt2.Y - pt1.Y) * (pt3.Y - pt2.Y);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal static double Determinant(PointD vec1, PointD vec2)
    {
        // Mind the operand order: this is the usual x1*y2 - y1*x2 with its sign reversed.
        return vec1.Y * vec2.X - vec2.Y * vec1.X;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal static double DotProduct(PointD vec1, PointD vec2)
    {
        return vec1.X * vec2.X + vec1.Y * vec2.Y;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal static long ToLongCoordinate(double value)
    {
        // Values at or beyond ±2^61, negative ones included, map to long.MaxValue rather than
        // being cast. Below that, Math.Round's default banker's rounding applies, so 2.5 becomes
        // 2.
        if (value >= 2.305843009213694e+18 || value <= -2.305843009213694e+18) return long.MaxValue;
        return (long)System.Math.Round(value);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal static bool TryIntersectLines(ProjectInfo2 ln1a, ProjectInfo2 ln1b, ProjectInfo2 ln2a, ProjectInfo2 ln2b, out ProjectInfo2 ip)
    {
        double dy = ln1b.Y - ln1a.Y, dx = ln1b.X - ln1a.X;
        double ey = ln2b.Y - ln2a.Y, ex = ln2b.X - ln2a.X;
        double det = dy * ex - ey * dx;
        if (det == 0d) { ip = default(ProjectInfo2); return false; }

        double cross = dx * ln1a.Y - dy * ln1a.X;
        double count = ex * ln2a.Y - ey * ln2a.X;

        ip = new ProjectInfo2(ToLongCoordinate((dx * count - ex * cross) / det), ToLongCoordinate((dy * count - ey * cross) / det));
        return ip.X != long.MaxValue && ip.Y != long.MaxValue;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal static bool TryIntersectLinesF(ProjectInfo2 ln1a, ProjectInfo2 ln1b, ProjectInfo2 ln2a, ProjectInfo2 ln2b, out PointD ip)
    {
        double dy = ln1b.Y - ln1a.Y, dx = ln1b.X - ln1a.X;
        double ey = ln2b.Y - ln2a.Y, ex = ln2b.X - ln2a.X;
        double borderline1 = dy * ln1a.X - dx * ln1a.Y;
        double borderline2 = ey * ln2a.X - ex * ln2a.Y;
        double det = dy * ex - ey * dx;
        if (det == 0.0) { ip = default(PointD); return false; }

        ip = new PointD((ex * borderline1 - dx * borderline2) / det, (ey * borderline1 - dy * borderline2) / det);
        return true;
    }
    
    internal static bool SegmentsIntersect(ProjectInfo2 seg1a, ProjectInfo2 seg1b, ProjectInfo2 seg2a, ProjectInfo2 seg2b, bool inclusive)
    {
        // In inclusive mode, touching counts: neither segment may have both ends strictly on one
        // side of the other's line. When all four products are zero the segments are collinear,
        // and false is returned even if they overlap. In exclusive mode, both products must be
        // strictly negative, so only proper crossings count.
        if (inclusive)
        {
            double cr1 = Cross(seg1a, seg2a, seg2b), cr2 = Cross(seg1b, seg2a, seg2b);
            if (cr1 * cr2 > 0d) return false;
            double cr3 = Cross(seg2a, seg1a, seg1b), cr4 = Cross(seg2b, seg1a, seg1b);
            if (cr3 * cr4 > 0d) return false;
            return !(cr1 == 0d && cr2 == 0d && cr3 == 0d && cr4 == 0d);
        }
        return Cross(seg1a, seg2a, seg2b) * Cross(seg1b, seg2a, seg2b) < 0d && Cross(seg2a, seg1a, seg1b) * Cross(seg2b, seg1a, seg1b) < 0d;
    }

    public static ProjectInfo2 ClosestPointOnSegment(ProjectInfo2 point, ProjectInfo2 segStart, ProjectInfo2 segEnd) 
    { 
        // A zero-length segment has no direction and would divide by zero below, so its single
        // point is returned.
        if (segStart.X == segEnd.X && segStart.Y == segEnd.Y) return segStart;
        double dx = segEnd.X - segStart.X, dy = segEnd.Y - segStart.Y;
        // num is the projection along the segment, clamped to 0..1. For example, point (5,5) on
        // (0,0)-(10,0) gives 50/100 = 0.5 → (5,0), while (-3,4) gives -0.3, clamped to 0 → (0,0).
        double num = ((point.X - segStart.X) * dx + (point.Y - segStart.Y) * dy) / (dx * dx + dy * dy);
        if (num < 0d) num = 0d;
        else if (num > 1d) num = 1d;
        return new ProjectInfo2(segStart.X + System.Math.Round(num * dx), segStart.Y + System.Math.Round(num * dy));
    }

    public static PointInPolygonResult ClassifyPoint(ProjectInfo2 point, EdgeChain polygon)
    {
        // Runs a parity test along the horizontal line through point. Starting at the first vertex
        // off that line, it walks runs of vertices below and above it. num toggles for each
        // crossing edge lying left of point, and a vertex or edge through point returns IsOn.
        // Fewer than 3 vertices, or all of them on point's row, give IsOutside.
        int len = polygon.Count, j = 0;
        if (len < 3) return PointInPolygonResult.IsOutside;
        while (j < len && polygon[j].Y == point.Y) j++;
        if (j == len) return PointInPolygonResult.IsOutside;
        bool isMovingUp = polygon[j].Y < point.Y, isAfterInversion = isMovingUp;
        int num = 0, i = j + 1, origLen = len;
        ProjectInfo2 currV, prevV;
        double cp;
        
        while (true)
        {
            // At the end of the list the scan wraps to index 0 and stops at j, so vertices before
            // the starting one are still visited. When j is 0 there is nothing before it and the
            // loop ends.
            if (i == origLen)
            {
                if (origLen == 0 || j == 0) break;
                origLen = j;
                i = 0;
            }

            // Skips vertices still on the current run's side; the first vertex on or across the
            // line ends the run.
            if (isMovingUp) while (i < origLen && polygon[i].Y < point.Y) i++;
            else while (i < origLen && polygon[i].Y > point.Y) i++;
            if (i == origLen) continue;

            currV = polygon[i];
            if (i > 0)
            {
                prevV = polygon[i - 1];
            }
            else
            {
                // Index 0's predecessor is the last vertex, which closes the polygon.
                prevV = polygon[len - 1];
            }

            if (currV.Y == point.Y)
            {
                // A vertex equal to point, or a horizontal edge on point's row whose ends straddle
                // point.X, puts point on the boundary.
                if (currV.X == point.X || (currV.Y == prevV.Y && (point.X < prevV.X != point.X < currV.X))) return PointInPolygonResult.IsOn;
                if (++i == j) break;
                continue;
            }
            // Edges wholly right of point are ignored, and edges wholly left of it toggle num. For
            // edges spanning point.X, the sign of Cross relative to the run direction decides
            // whether the crossing is left of point.
            if (!(point.X < currV.X && point.X < prevV.X))
            {
                if (point.X > prevV.X && point.X > currV.X)
                {
                    num = 1 - num;
                }
                else
                {
                    cp = Cross(prevV, currV, point);
                    if (cp == 0d) return PointInPolygonResult.IsOn;
                    if (cp < 0d == isMovingUp) num = 1 - num;
                }
            }

            isMovingUp = !isMovingUp;
            i++;
        }
        // When the final direction differs from the starting one, the edge ending at index i
        // (wrapping to the closing edge) has not been counted yet and is tested here.
        if (isMovingUp != isAfterInversion)
        {
            if (i == len) i = 0;
            if (i == 0) cp = Cross(polygon[len - 1], polygon[0], point);
            else cp = Cross(polygon[i - 1], polygon[i], point);
            if (cp == 0d) return PointInPolygonResult.IsOn;
            if (cp < 0d == isMovingUp) num = 1 - num;
        }
        if (num == 0) return PointInPolygonResult.IsOutside;
        return PointInPolygonResult.IsInside;
    }
}
