/*
 * Plane geometry helpers on integer points: turn and dot products of consecutive edges, vector
 * products, rounding to long with an overflow sentinel, line intersections, segment-crossing
 * tests, the nearest point on a segment, and point-in-polygon classification. Orientation is the
 * shared primitive, and the crossing tests and LocatePoint use its sign to tell on which side of a
 * line a point lies, with zero meaning collinear.
 */
using System;
using System.Runtime.CompilerServices;

internal static class Geometry
{
    static readonly string EPS_ERROR = StringTable.kjf(1874120476);

    internal static void CheckBounds(int eps)
    {
        // Accepts -8 through 8 inclusive; anything else throws with the message held in EPS_ERROR.
        if (eps < -8 || eps > 8) throw new Exception(EPS_ERROR);
    }

    internal static bool IsNearZero(double number)
    {
        return Math.Abs(number) <= 0.000000000001;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double Orientation(IntPoint startPoint, IntPoint apex, IntPoint endPoint)
    {
        double dx1 = apex.X - startPoint.X;
        double dy1 = apex.Y - startPoint.Y;
        double dx2 = endPoint.X - apex.X;
        double dy2 = endPoint.Y - apex.Y;
        // Cross product of (apex-start) and (end-apex). For (0,0), (1,0), (1,1) it is 1*1 - 0*0 =
        // 1, a left turn with Y pointing up, and it is zero when the points are collinear. The
        // products are in double, so they cannot overflow as long products could.
        return dx1 * dy2 - dy1 * dx2;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double DotProduct(IntPoint startPoint, IntPoint apex, IntPoint endPoint)
    {
        double dx1 = apex.X - startPoint.X;
        double dy1 = apex.Y - startPoint.Y;
        double dx2 = endPoint.X - apex.X;
        double dy2 = endPoint.Y - apex.Y;
        return dx1 * dx2 + dy1 * dy2;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double Cross(Vector2D vec1, Vector2D vec2)
    {
        // The operand order gives the negative of X1*Y2 - Y1*X2: (1,0) and (0,1) give 0*0 - 1*1 =
        // -1.
        return vec1.Y * vec2.X - vec2.Y * vec1.X;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static double Dot(Vector2D vec1, Vector2D vec2)
    {
        return vec1.X * vec2.X + vec1.Y * vec2.Y;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static long ToClampedLong(double d)
    {
        // Values at or beyond the bound, in either sign, return long.MaxValue, which
        // TrySegmentIntersection treats as failure. Math.Round rounds halves to even, so 2.5
        // becomes 2.
        if (d >= 2.305843009213694e+18 || d <= -2.305843009213694e+18)
        {
            return long.MaxValue;
        }
        return (long)Math.Round(d);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool TrySegmentIntersection(IntPoint pt1, IntPoint pt2, IntPoint pt3, IntPoint pt4, out IntPoint intersection)
    {
        double deltaY1 = pt2.Y - pt1.Y;
        double deltaX1 = pt2.X - pt1.X;
        double deltaY2 = pt4.Y - pt3.Y;
        double deltaX2 = pt4.X - pt3.X;
        double magnitude = deltaY1 * deltaX2 - deltaY2 * deltaX1;
        if (magnitude == 0)
        {
            intersection = default;
            return false;
        }
        double term1 = deltaX1 * pt1.Y - deltaY1 * pt1.X;
        double term2 = deltaX2 * pt3.Y - deltaY2 * pt3.X;
        intersection = new IntPoint(ToClampedLong((deltaX1 * term2 - deltaX2 * term1) / magnitude), ToClampedLong((deltaY1 * term2 - deltaY2 * term1) / magnitude));
        return intersection.X != long.MaxValue && intersection.Y != long.MaxValue;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static bool TryLineIntersection(IntPoint pt1, IntPoint pt2, IntPoint pt3, IntPoint pt4, out Vector2D intersection)
    {
        double deltaY1 = pt2.Y - pt1.Y;
        double deltaX1 = pt2.X - pt1.X;
        double deltaY2 = pt4.Y - pt3.Y;
        double deltaX2 = pt4.X - pt3.X;
        double param2 = deltaY1 * pt1.X - deltaX1 * pt1.Y;
        double param4 = deltaY2 * pt3.X - deltaX2 * pt3.Y;
        double magnitude = deltaY1 * deltaX2 - deltaY2 * deltaX1;
        if (magnitude == 0)
        {
            intersection = default;
            return false;
        }
        intersection = new Vector2D((deltaX2 * param2 - deltaX1 * param4) / magnitude, (deltaY2 * param2 - deltaY1 * param4) / magnitude);
        return true;
    }

    internal static bool SegmentsCross(IntPoint pt1, IntPoint pt2, IntPoint pt3, IntPoint pt4, bool UseEpsilon)
    {
        if (UseEpsilon)
        {
            double dist1 = Orientation(pt1, pt3, pt4);
            double dist2 = Orientation(pt2, pt3, pt4);
            if (dist1 * dist2 > 0)
            {
                return false;
            }
            double dist3 = Orientation(pt3, pt1, pt2);
            double dist4 = Orientation(pt4, pt1, pt2);
            if (dist3 * dist4 > 0)
            {
                return false;
            }
            return dist1 != 0 || dist2 != 0 || dist3 != 0 || dist4 != 0;
        }
        return Orientation(pt1, pt3, pt4) * Orientation(pt2, pt3, pt4) < 0 && Orientation(pt3, pt1, pt2) * Orientation(pt4, pt1, pt2) < 0;
    }

    public static IntPoint ClosestPointOnSegment(IntPoint point, IntPoint p1, IntPoint p2)
    {
        if (p1.X == p2.X && p1.Y == p2.Y)
        {
            return p1;
        }
        double dx = p2.X - p1.X;
        double dy = p2.Y - p1.Y;
        // u is the projection parameter along p1-p2, clamped to 0..1. Point (5,5) on (0,0)-(10,0)
        // gives u = 50/100 = 0.5 and (5,0), while (-3,4) gives u < 0 and returns p1.
        double u = ((point.X - p1.X) * dx + (point.Y - p1.Y) * dy) / (dx * dx + dy * dy);
        if (u < 0)
        {
            u = 0;
        }
        else if (u > 1)
        {
            u = 1;
        }
        return new IntPoint(p1.X + Math.Round(u * dx), p1.Y + Math.Round(u * dy));
    }

    public static PointLocation LocatePoint(IntPoint point, ItemList vertices)
    {
        int len = vertices.Count;
        int startIndex = 0;
        if (len < 3)
        {
            return PointLocation.IsOutside;
        }
        // Vertices on the point's horizontal line are skipped so the scan starts clearly above or
        // below it; if every vertex lies on that line, the point counts as outside.
        while (startIndex < len && vertices[startIndex].Y == point.Y)
        {
            startIndex++;
        }
        if (startIndex == len)
        {
            return PointLocation.IsOutside;
        }
        // crossPoint records whether the current vertex is below the point's Y; converge keeps the
        // starting side for the check after the loop.
        bool crossPoint = vertices[startIndex].Y < point.Y;
        bool converge = crossPoint;
        int count = 0;
        int endIndex = startIndex + 1;
        int endNum = len;
        while (true)
        {
            // The scan covers startIndex+1 to the end, then wraps once over 0 up to startIndex;
            // when startIndex is 0 there is nothing to wrap to.
            if (endIndex == endNum)
            {
                if (endNum == 0 || startIndex == 0)
                {
                    break;
                }
                endNum = startIndex;
                endIndex = 0;
            }
            if (crossPoint)
            {
                for (; endIndex < endNum
                    && vertices[endIndex].Y < point.Y;
                    endIndex++) { }
                if (endIndex == endNum) continue;
            }
            else
            {
                for (; endIndex < endNum
                    && vertices[endIndex].Y > point.Y;
                    endIndex++) { }

                if (endIndex == endNum) continue;
            }

            IntPoint end1 = vertices[endIndex];
            IntPoint end2 = endIndex > 0 ? vertices[endIndex - 1] : vertices[len - 1];
            // A vertex on the line is on the boundary if it is the point itself or if the
            // horizontal edge from end2 spans point.X; otherwise it is stepped over.
            if (end1.Y == point.Y)
            {
                if (end1.X == point.X || (end2.Y == point.Y && point.X < end2.X != point.X < end1.X))
                {
                    return PointLocation.IsOn;
                }
                endIndex += 1;
                if (endIndex != startIndex)
                    continue;
                break;
            }
            // A crossing edge toggles count only when it passes left of the point: wholly left
            // toggles directly, partly left uses the orientation sign, and zero means the point is
            // on the edge.
            if (point.X >= end1.X
                || point.X >= end2.X)
            {
                if (point.X > end2.X && point.X > end1.X)
                {
                    count = 1 - count;
                }
                else
                {
                    double z = Orientation(end2, end1, point);
                    if (z == 0)
                    {
                        return PointLocation.IsOn;
                    }
                    if (z < 0 == crossPoint)
                    {
                        count = 1 - count;
                    }
                }
            }
            crossPoint = !crossPoint;
            endIndex += 1;
        }
        // An edge across the wrap is left untested when the loop ends on the other side. For the
        // square (0,0),(10,0),(10,10),(0,10) and point (5,5), edge (0,10)-(0,0) gives z = 0*5 -
        // (-10)*5 = 50, which toggles count to 1, so the result is IsInside.
        if (crossPoint != converge)
        {
            if (endIndex == len)
            {
                endIndex = 0;
            }
            double z;
            if (endIndex == 0)
            {
                z = Orientation(vertices[len - 1], vertices[0], point);
            }
            else
            {
                z = Orientation(vertices[endIndex - 1], vertices[endIndex], point);
            }
            if (z == 0)
            {
                return PointLocation.IsOn;
            }
            if (z < 0 == crossPoint)
            {
                count = 1 - count;
            }
        }
        if (count == 0)
        {
            return PointLocation.IsOutside;
        }
        return PointLocation.IsInside;
    }
}
