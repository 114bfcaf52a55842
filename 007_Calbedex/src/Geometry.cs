using System;

internal static class Geometry {
    private static readonly string rangeErrorMessage = ResourceStringLoader.LookupString(1372535088);

    /// <summary>
    /// Checks whether coordinate are out of valid range
    /// </summary>
    /// <param name="coord">Coordinate in one dimension.</param>
    internal static void CheckRange(int coord)
    {
        // The range -8..8 is inclusive. Anything outside it throws a plain Exception.
        if (coord < -8 ||
            coord > 8)
        {
            throw new Exception(rangeErrorMessage);
        }
    }

    /// <summary>
    /// Checks whether a double value can be considered zero from the point
    /// of floating point arithmetic.
    /// </summary>
    internal static bool IsNearZero(double n)
    {
        // The tolerance is absolute and inclusive: 1e-12 counts as zero, 2e-12 does not.
        return Math.Abs(n) <= 1e-12;
    }

    /// <summary>
    /// Computes cross product of segment a1a2 and segment a2a3.
    /// | a1x a1y 1 |
    /// | a2x a2y 1 |
    /// | a3x a3y 1 |
    ///  and gets z-coordinate from cross product
    /// (a2y - a1y ) * (a3x - a2x) - (a2x - a1x) * (a3y - a2y)
    /// </summary>
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal static double PointOrientation(NodeValue p1, NodeValue p2, NodeValue p3)
    {
        // This is the cross product (p2-p1)×(p3-p2). For p1=(0,0), p2=(1,0), p3=(1,1) it gives
        // 1*1-0*0=1, so a left turn is positive, a right turn negative and collinear points give
        // 0.
        return (double)(p2.X - p1.X) * (p3.Y - p2.Y) - (double)(p2.Y - p1.Y) * (double)(p3.X - p2.X);
    }

    /// <summary>
    /// Computes the dot product of segment p1p2 and segment p2p3.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal static double PointDotOrientation(NodeValue p1, NodeValue p2, NodeValue p3)
    {
        // This is (p2-p1)·(p3-p2). For (0,0),(1,0),(2,0) it gives 1 (same direction); for
        // (0,0),(1,0),(0,0) it gives -1 (doubling back).
        return (double)(p2.X - p1.X) * (p3.X - p2.X) + (double)(p2.Y - p1.Y) * (double)(p3.Y - p2.Y);
    }

    /// <summary>
    /// Computes the z-coordinate of the cross product of two vectors.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal static double Cross(Item p1, Item p2)
    {
        // The operand order is p1.Y*p2.X - p2.Y*p1.X. For p1=(1,0), p2=(0,1) it gives -1.
        return p1.Y * p2.X - p2.Y * p1.X;
    }

    /// <summary>
    /// Computes the dot product of two vectors.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal static double Dot(Item p1, Item p2)
    {
        return p1.X * p2.X + p1.Y * p2.Y;
    }

    /// <summary>
    /// Converts double to integer with checking that given double is a valid
    /// coordinate value (appropriate for our coordinate check system)
    /// </summary>
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal static long RoundToLongClamped(double d)
    {
        // Values of either sign at or beyond this magnitude all map to long.MaxValue, which
        // callers read as "no valid point".
        if (d >= 2.305843009213694e+18 ||
            d <= -2.305843009213694e+18)
        {
            return long.MaxValue;
        }

        // Math.Round rounds halves to even by default, so 2.5 becomes 2 and 3.5 becomes 4.
        return (long)Math.Round(d);
    }

    /// <summary>
    /// This functions checks whether we can find point of intersection
    /// between two given lines (decart equations will be used for it)
    /// if we can find it, point of intersection in 2d space will be returned
    /// </summary>
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal static bool TryIntersectSegments(NodeValue l1p1, NodeValue l1p2, NodeValue l2p1, NodeValue l2p2, out NodeValue ip)
    {
        double aa1 = l1p2.Y - l1p1.Y;
        double bb1 = l1p2.X - l1p1.X;

        double aa2 = l2p2.Y - l2p1.Y;
        double bb2 = l2p2.X - l2p1.X;
        // d is exactly 0 for parallel or coincident lines, or for a zero-length input. No
        // tolerance is applied.
        double d = aa1 * bb2 - aa2 * bb1;

        if (d == 0)
        {
            ip = default;
            return false;
        }

        double cc1 = bb1 * l1p1.Y - aa1 * l1p1.X;
        double cc2 = bb2 * l2p1.Y - aa2 * l2p1.X;

        // This is the crossing of the two infinite lines, and it is not tested against the segment
        // ends. For (0,0)-(2,2) and (0,2)-(2,0): d=8, cc1=0, cc2=4, giving (8/8, 8/8) = (1,1).
        ip = new NodeValue(
            RoundToLongClamped((bb1 * cc2 - bb2 * cc1) / d),
            RoundToLongClamped((aa1 * cc2 - aa2 * cc1) / d));

        // The result fails if either coordinate was clamped to the marker value.
        return ip.X != long.MaxValue && ip.Y != long.MaxValue;
    }

    /// <summary>
    /// This functions checks whether we can find point of intersection
    /// between two given lines (UV coordinate system equations will be used for it)
    /// if we can find it, point of intersection in 2d space will be returned
    /// </summary>
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    internal static bool TryIntersectLines(NodeValue l1p1, NodeValue l1p2, NodeValue l2p1, NodeValue l2p2, out Item ip)
    {
        double aa1 = l1p2.Y - l1p1.Y;
        double bb1 = l1p2.X - l1p1.X;
        double cc1 = aa1 * l1p1.X - bb1 * l1p1.Y;

        double aa2 = l2p2.Y - l2p1.Y;
        double bb2 = l2p2.X - l2p1.X;
        double cc2 = aa2 * l2p1.X - bb2 * l2p1.Y;

        double d = aa1 * bb2 - aa2 * bb1;

        if (d == 0)
        {
            ip = default;
            return false;
        }

        // This uses the same lines as TryIntersectSegments but keeps the double result unrounded.
        // The example above gives cc1=0, cc2=-4 and again (1,1).
        ip = new Item((bb2 * cc1 - bb1 * cc2) / d, (aa2 * cc1 - aa1 * cc2) / d);

        return true;
    }

    internal static bool SegmentsCross(NodeValue p1, NodeValue p2, NodeValue q1, NodeValue q2, bool isUvSubSystem)
    {

        if (isUvSubSystem)
        {
            double d1 = PointOrientation(p1, q1, q2);
            double d2 = PointOrientation(p2, q1, q2);

            // A zero product passes, so a touching endpoint or a collinear end still counts as a
            // cross in this mode.
            if (d1 * d2 > 0)
            {
                return false;
            }


            var d3 = PointOrientation(q1, p1, p2);
            var d4 = PointOrientation(q2, p1, p2);

            if (d3 * d4 > 0)
            {
                return false;
            }

            // This rejects only the case where all four orientations are zero, meaning both
            // segments lie on one line.
            return d1 != 0 || d2 != 0 || d3 != 0 || d4 != 0;
        }

        // This test is strict: touching at an endpoint or overlapping collinearly returns false.
        return (PointOrientation(p1, q1, q2) * PointOrientation(p2, q1, q2) < 0) &&
                    (PointOrientation(q1, p1, p2) * PointOrientation(q2, p1, p2) < 0);
    }

    public static NodeValue ClosestPointOnSegment(NodeValue point, NodeValue q1, NodeValue q2)
    {
        // Returning early for a zero-length segment keeps the division below from being 0/0.
        if (q1.X == q2.X && q1.Y == q2.Y)
        {
            return q1;
        }

        double a = q2.X - q1.X;
        double b = q2.Y - q1.Y;

        // t is the projection parameter along q1→q2, clamped to [0,1]. For q1=(0,0), q2=(10,0) and
        // point (3,5), t=30/100=0.3, giving (3,0). For point (-4,2), t<0, giving q1.
        double t = ((point.X - q1.X) * a + (point.Y - q1.Y) * b) / (a * a + b * b);
        if (t < 0)
        {
            t = 0;
        }
        else if (t > 1)
        {
            t = 1;
        }

        return new NodeValue(q1.X + System.Math.Round(t * a), q1.Y + System.Math.Round(t * b));
    }

    public static PointLocation LocatePointInPolygon(NodeValue pt, ContourChain path)
    {
        int cnt = path.Count;
        // Fewer than three vertices cannot enclose an area, so the result is Outside.
        if (cnt < 3)
        {
            return PointLocation.Outside;
        }

        int start = 0;

        // find the starting point such that we don't hit a horizontal edge or a disconnected point
        while (start < cnt && path[start].Y == pt.Y)
        {
            ++start;
        }

        // Every vertex has pt's Y.
        if (start == cnt)
        {
            return PointLocation.Outside;
        }

        // toggle is the current direction of the angle wind sum around pt of the edges we process
        // for this to work we need to start with the situation we have at start. That situation depends
        // on whether our start vertex is above or below.  Also, poly may have spikes and we need to process
        // the vertices until we get back to the start.  whether we are increasing or decreasing is not enough,
        // we also want collinear edges which we can get by proceeding to a different height than what we started with
        // and comparing whether that point is greater or less than pt.
        bool toggle = path[start].Y < pt.Y;
        bool startedAbove = toggle;
        int result = 0;

        int e = start + 1;
        int end = cnt;
        while (true)
        {
            // The first pass scans from start+1 to cnt, then wraps to scan 0..start once. When
            // start is 0 there is nothing to wrap over.
            if (e == end)
            {
                if (end == 0 || start == 0)
                {
                    break;
                }
                end = start;
                e = 0;
            }
            if (toggle)
            {
                while (e < end && path[e].Y < pt.Y)
                {
                    ++e;
                }

                if (e == end)
                {
                    continue;
                }
            }
            else
            {
                while (e < end && path[e].Y > pt.Y)
                {
                    ++e;
                }
                if (e == end)
                {
                    continue;
                }
            }

            NodeValue current = path[e];
            NodeValue prevPoint;
            if (e > 0)
            {
                prevPoint = path[e - 1];
            }
            else
            {
                prevPoint = path[cnt - 1];
            }

            if (current.Y == pt.Y)
            {
                // pt is on the boundary if it equals the vertex or lies on the horizontal edge
                // from prevPoint, since pt.X falls on different sides of the two ends.
                if (current.X == pt.X || (current.Y == prevPoint.Y &&
                        (pt.X < prevPoint.X) != (pt.X < current.X)))
                {
                    return PointLocation.BoundaryPoint;
                }

                ++e;
                if (e == start)
                {
                    break;
                }

                continue;
            }

            // a crossing counts only if pt is not to the left of both points
            if (pt.X >= current.X || pt.X >= prevPoint.X)
            {
                if (pt.X > prevPoint.X && pt.X > current.X)
                {
                    // pt is to the right of both and we had a height crossing
                    result = 1 - result;
                }
                else
                {
                    // z==0 means pt is collinear with the edge that crosses its height. Otherwise
                    // the sign, matched against the direction, decides whether the crossing lies
                    // to the left of pt.
                    double z = PointOrientation(prevPoint, current, pt);

                    if (z == 0)
                    {
                        return PointLocation.BoundaryPoint;
                    }

                    if ((z < 0) == toggle)
                    {
                        result = 1 - result;
                    }
                }
            }

            // After a height crossing, the next search looks for a vertex on the other side of
            // pt.Y.
            toggle = !toggle;
            ++e;
        }

        // If the walk ends on a different side than it started, the edge closing back to the start
        // has not been counted yet.
        if (toggle != startedAbove)
        {
            // we need to do one more check.  start is pointed to the start of our segment.  start-1 is a vertex.
            if (e == cnt)
            {
                e = 0;
            }

            double z;

            if (e == 0)
            {
                z = PointOrientation(path[cnt - 1], path[0], pt);
            }
            else
            {
                z = PointOrientation(path[e - 1], path[e], pt);
            }

            if (z == 0)
            {
                return PointLocation.BoundaryPoint;
            }

            if ((z < 0) == toggle)
            {
                result = 1 - result;
            }
        }

        // The result is the parity of crossings: odd means Inside, even means Outside.
        if (result == 0)
        {
            return PointLocation.Outside;
        }

        return PointLocation.Inside;
    }
}
