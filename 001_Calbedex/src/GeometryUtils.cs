/*
 * Static 2D geometry helpers over Point2D, built up from determinant and orientation tests. On top
 * of these sit segment-crossing, line-intersection and distance functions, and then
 * point-in-polygon tests by even-odd ray casting and by winding number. ClassifyOutline chooses
 * between two classifiers, each casting a segment from every outline point toward a far point and
 * then rejecting any outline edge that crosses a polygon edge. The two Remove methods edit a point
 * list in place, walking it backward with wrap-around indices so the last point is paired with the
 * first.
 */
using System.Collections.Generic;
using System;

internal sealed class GeometryUtils
{
    public static double Determinant(double m11, double m12, double m21, double m22)
    {
        // 2x2 determinant of the rows (m11, m12) and (m21, m22); for example (3, 1, 2, 4) gives
        // 3*4 - 1*2 = 10.
        return m11 * m22 - m12 * m21;
    }

    // Function to check if three points are in counter-clockwise order
    private static bool IsCounterClockwiseTurn(Point2D p1, Point2D p2, Point2D p3)
    {
        // Same sign test as OrientationTest(p1, p2, p3) > 0; collinear points give false.
        return (p3.Y - p1.Y) * (p2.X - p1.X) > (p2.Y - p1.Y) * (p3.X - p1.X);
    }

    // Function to check if lines are intersecting
    public static bool SegmentsIntersect(Point2D start1, Point2D end1, Point2D start2, Point2D end2)
    {
        // The endpoints of each segment must fall on different sides of the other segment's line;
        // because the turn test is strict, an endpoint lying exactly on a line is grouped with the
        // clockwise side.
        if (IsCounterClockwiseTurn(start1, start2, end2) == IsCounterClockwiseTurn(end1, start2, end2))
        {
            return false;
        }
        return IsCounterClockwiseTurn(start1, end1, start2) != IsCounterClockwiseTurn(start1, end1, end2);
    }

    public static Point2D LineIntersection(Point2D p1, Point2D p2, Point2D p3, Point2D p4)
    {
        double x1 = p1.X;
        double x2 = p2.X;
        double x3 = p3.X;
        double x4 = p4.X;
        double y1 = p1.Y;
        double y2 = p2.Y;
        double y3 = p3.Y;
        double y4 = p4.Y;

        // Treats both inputs as infinite lines; parallel lines make the shared denominator zero,
        // which in double arithmetic yields infinity or NaN rather than an exception. Example:
        // (0,0)-(2,2) with (0,2)-(2,0) gives denominator -8 and numerators -8 for both X and Y, so
        // the result is (1,1).
        double intersectionX = Determinant(Determinant(x1, y1, x2, y2), x1 - x2, Determinant(x3, y3, x4, y4), x3 - x4) / Determinant(x1 - x2, y1 - y2, x3 - x4, y3 - y4);
        double intersectionY = Determinant(Determinant(x1, y1, x2, y2), y1 - y2, Determinant(x3, y3, x4, y4), y3 - y4) / Determinant(x1 - x2, y1 - y2, x3 - x4, y3 - y4);

        // calculate intersection point
        return new Point2D(intersectionX, intersectionY);
    }
    /// <summary>
    /// numerator1/denominator is the parameter along the second segment and numerator2/denominator
    /// the parameter along the first; both must lie strictly inside (0,1) by a margin of tolerance,
    /// measured in cross-product units rather than length.
    /// </summary>
    public static Point2D? LineSegmentHit(Point2D start1, Point2D end1, Point2D start2, Point2D end2, double tolerance)
    {
        Point2D direction1 = end1 - start1;
        Point2D direction2 = end2 - start2;
        Point2D offset = start2 - start1;

        double numerator1 = offset.Dot(new Point2D(-direction1.Y, direction1.X));
        double numerator2 = offset.Dot(new Point2D(-direction2.Y, direction2.X));
        double denominator = direction1.Dot(new Point2D(-direction2.Y, direction2.X));

        // The comparisons flip when the denominator is not positive; a zero denominator (parallel
        // segments) lands in the else branch, where any positive tolerance rejects every case.
        if (denominator > 0)
        {
            if (numerator1 < tolerance || numerator1 + tolerance > denominator)
            {
                return null;
            }
            if (numerator2 < tolerance || numerator2 + tolerance > denominator)
            {
                return null;
            }
        }
        else
        {
            if (numerator1 + tolerance > 0 || numerator1 < denominator + tolerance)
            {
                return null;
            }
            if (numerator2 + tolerance > 0 || numerator2 < denominator + tolerance)
            {
                return null;
            }
        }

        // Example: (0,0)-(2,0) against (1,-1)-(1,1) gives numerator1 = -2, numerator2 = -2 and
        // denominator = -4, so t = 0.5 and the hit is (1,-1) + (0,2)*0.5 = (1,0).
        double t = numerator1 / denominator;
        return start2 + (end2 - start2) * t;
    }
    public static double DistanceToBox(Point2D point, Point2D min, Point2D max)
    {
        // Each axis gap is zero when the point is within the box's range on that axis; point (5,1)
        // and box (0,0)-(3,4) give gaps 2 and 0, so the distance is 2, and any point inside gives
        // 0.
        double x = Math.Max(0, Math.Max(min.X - point.X, point.X - max.X));
        double y = Math.Max(0, Math.Max(min.Y - point.Y, point.Y - max.Y));

        double distance = Math.Sqrt(x * x + y * y);

        return distance;
    }
    public static int ClassifyOutline(List<Point2D> outline, List<List<Point2D>> polygons, int mode)
    {

        // Mode 1 selects the even-odd rule and every other value the signed-crossing rule. Both
        // return 1 when all outline points are inside, -1 when all are outside, and 0 for a mix,
        // for an outline edge crossing a polygon edge, or for an empty outline.
        if (mode == 1) //polygon
            return ClassifyByEvenOdd(outline, polygons);

        return ClassifyByNonZero(outline, polygons);
    }

    public static int ClassifyByEvenOdd(List<Point2D> outline, List<List<Point2D>> polygons)
    {
        // Crossings are pooled over all polygons, so a point inside a hole formed by a second
        // polygon gets an even count and counts as outside.
        var farPoint = new Point2D(1e+30, 1e+30);


        //polygon must be on one side or the other- but not across both
        bool inside = false;
        bool outside = false;

        //we check every outline point against every polygon edge
        for (int i = 0; i < outline.Count; i++)
        {
            int intersections = 0;
            for (int j = 0; j < polygons.Count; j++)
            {
                for (int k = 0; k < polygons[j].Count; k++)
                {
                    // The (k + 1) modulo wraps to 0, so each polygon is closed by its
                    // last-to-first edge.
                    if (SegmentsIntersect(polygons[j][k % polygons[j].Count], polygons[j][(k + 1) % polygons[j].Count], outline[i], farPoint))
                    {
                        intersections++;
                    }
                }
            }

            if (intersections % 2 == 0)
            {
                outside = true;
            }
            else
            {
                inside = true;
            }

            if (outside && inside) //return undefined if we have points both inside and outside our polygon
            {
                return 0;
            }

        }

        //run a 2nd test to verify that no outline edge crosses a polygon edge


        for (int i = 0; i < polygons.Count; i++)
        {
            for (int j = 0; j < polygons[i].Count; j++)
            {
                // The outline is treated as an open polyline: only consecutive pairs are tested,
                // with no edge from the last point back to the first.
                for (int k = 0; k < (outline.Count - 1); k++)
                {
                    if (SegmentsIntersect(polygons[i][j % polygons[i].Count], polygons[i][(j + 1) % polygons[i].Count], outline[k], outline[k + 1]))
                    {
                        return 0;
                    }
                }
            }
        }

        if (inside)
        {
            return 1;
        }

        if (outside)
        {
            return -1;
        }
        return 0;
    }

    public static int ClassifyByNonZero(List<Point2D> outline, List<List<Point2D>> polygons)
    {
        var farPoint = new Point2D(1e+30, 1e+30);

        // intersectsPoints marks an outline point with a net crossing count of zero (outside), and
        // intersectsDoor one with a nonzero count (inside).
        var intersectsPoints = false;
        var intersectsDoor = false;

        //we check every outline point against every polygon edge
        for (int i = 0; i < outline.Count; i++)
        {

            int intersections = 0;

            for (int j = 0; j < polygons.Count; j++)
            {
                for (int k = 0; k < polygons[j].Count; k++)
                {
                    if (SegmentsIntersect(polygons[j][k % polygons[j].Count], polygons[j][(k + 1) % polygons[j].Count], outline[i], farPoint)) //if we got an intersection
                    {
                        // Each crossing adds or subtracts one depending on which side of the edge
                        // the outline point lies, so edges running in opposite directions cancel
                        // out.
                        if (IsCounterClockwiseTurn(outline[i], polygons[j][k % polygons[j].Count], polygons[j][(k + 1) % polygons[j].Count]))
                        {
                            intersections--;
                        }
                        else
                        {
                            intersections++;
                        }
                    }
                }

            }

            if (intersections == 0)
            {
                intersectsPoints = true;
            }
            else
            {
                intersectsDoor = true;
            }

            if (intersectsPoints && intersectsDoor) //return undefined if we have points both inside and outside our polygon
            {
                return 0;
            }

        }

        //run a 2nd test to verify that no outline edge crosses a polygon edge

        for (int i = 0; i < polygons.Count; i++)
        {
            for (int j = 0; j < polygons[i].Count; j++)
            {
                for (int k = 0; k < (outline.Count - 1); k++)
                {
                    if (SegmentsIntersect(polygons[i][j % polygons[i].Count], polygons[i][(j + 1) % polygons[i].Count], outline[k], outline[k + 1]))
                    {
                        return 0;
                    }
                }
            }
        }

        if (intersectsDoor)
        {
            return 1;
        }

        if (intersectsPoints)
        {
            return -1;
        }

        return 0;
    }
    public static bool IsCounterClockwise(List<Point2D> points)
    {
        // SignedArea sums x[i+1]*y[i] - x[i]*y[i+1], the opposite sign of the usual shoelace
        // formula, so a negative value means counter-clockwise; the square (0,0),(1,0),(1,1),(0,1)
        // gives -1 and returns true.
        if (SignedArea(points) < 0)
        {
            return true;
        }
        return false;
    }
    public static double SignedArea(List<Point2D> points)
    {
        double area = 0;
        for (int i = 0; i < points.Count; i++)
        {
            // The modulo adds the closing edge back to the first point; an empty list gives 0.
            area += points[(i + 1) % points.Count].X * points[i].Y - points[i].X * points[(i + 1) % points.Count].Y;
        }

        return 0.5f * area;
    }
    public static Point2D? RayIntersectionPoint(Point2D p1, Point2D p2, Point2D p3, Point2D p4)
    {
        Point2D? parameters = LineIntersectionParameter(p1, p2, p3, p4);

        if (!parameters.HasValue)
        {
            return null;
        }

        // Only the parameter along p1→p2 is used, and it is not range-checked, so this intersects
        // infinite lines and t may be below 0 or above 1.
        double t = parameters.Value.X;

        return new Point2D(p1.X + t * (p2.X - p1.X), p1.Y + t * (p2.Y - p1.Y));
    }
    public static Point2D? LineIntersectionParameter(Point2D p1, Point2D p2, Point2D p3, Point2D p4)
    {
        double x1 = p1.X;
        double y1 = p1.Y;
        double x2 = p2.X;
        double y2 = p2.Y;
        double x3 = p3.X;
        double y3 = p3.Y;
        double x4 = p4.X;
        double y4 = p4.Y;

        double d = (y4 - y3) * (x2 - x1) - (x4 - x3) * (y2 - y1);
        // d is the cross product of the two direction vectors; below 1e-5 the lines count as
        // parallel, an absolute threshold that does not scale with coordinate size.
        if (Math.Abs(d) < 0.00001)
        {
            return null;
        }
        d = 1 / d;

        double l1 = ((x4 - x3) * (y1 - y3) - (y4 - y3) * (x1 - x3)) * d;
        double l2 = ((x2 - x1) * (y1 - y3) - (y2 - y1) * (x1 - x3)) * d;

        // X holds the parameter along p1→p2 and Y the parameter along p3→p4; (0,0)-(2,0) with
        // (1,-1)-(1,1) gives d = 4 and l1 = l2 = 0.5, meeting at (1,0).
        return new Point2D(l1, l2);
    }
    public static double DistanceToSegment(Point2D start, Point2D end, Point2D point)
    {
        var bac = end - start;
        var bad = point - start;

        // A negative projection onto the segment direction means the point lies before start, so
        // start is the nearest point; (-3,4) against (0,0)-(4,0) gives 5.
        if (bac.Dot(bad) < 0)
        {
            return bad.Length();
        }

        var bae = point - end;

        // A positive projection from end means the point lies past end, so end is the nearest
        // point.
        if (bac.Dot(bae) > 0)
        {
            return bae.Length();

        }


        var normal = new Point2D(-bac.Y, bac.X);
        normal.Normalize();

        // Between the ends the distance is the perpendicular one; (2,3) against (0,0)-(4,0) uses
        // the unit normal (0,1) and gives 3.
        return Math.Abs(normal.Dot(bad));
    }
    public static double SignedDistanceToLine(Point2D start, Point2D end, Point2D point)
    {
        var bac = end - start;
        bac.Normalize();

        // The normal is the direction rotated 90° counter-clockwise, so points left of start→end
        // are positive: (0,0)→(4,0) gives 3 for (2,3) and -3 for (2,-3).
        var normal = new Point2D(-bac.Y, bac.X);
        normal.Normalize();
        return normal.Dot(point - start);
    }
    public static bool IsPointInPolygons(Point2D point, List<List<Point2D>> polygons, bool requireAll)
    {
        List<Point2D> polygon = null;
        // With requireAll, the ray-cast results are ANDed starting from true; without it, they are
        // ORed starting from false. An empty list therefore returns requireAll.
        var result = requireAll;

        foreach (var pts in polygons)
        {
            if (!requireAll)
            {
                result |= IsPointInsideByRayCast(point, pts);
                continue;
            }

            polygon = pts;
            result &= IsPointInsideByRayCast(point, polygon);
        }

        return result;
    }
    public static double OrientationTest(Point2D p1, Point2D p2, Point2D p3)
    {
        // Twice the signed area of triangle p1,p2,p3: positive when p3 is left of p1→p2, negative
        // when right, zero when collinear.
        return (p2.X - p1.X) * (p3.Y - p1.Y) - (p3.X - p1.X) * (p2.Y - p1.Y);
    }
    public static int WindingNumber(Point2D point, List<Point2D> polygon)
    {
        int n = polygon.Count;
        int wn = 0;    // the winding number counter

        for (int i = 0; i < n; i++)
        {   // edge from V[i] to V[i+1]
            // The half-open rule counts an upward edge only when start.Y <= point.Y < end.Y, and a
            // downward edge only when end.Y <= point.Y < start.Y, so a vertex at the point's
            // height is never counted twice.
            if (polygon[i].Y <= point.Y)
            {          // start y <= P.y
                if (polygon[(i + 1) % n].Y > point.Y)      // an upward crossing
                {
                    var orientation = OrientationTest(polygon[i], polygon[(i + 1) % n], point); // P left of edge

                    if (orientation > 0) //Count the edge
                    {
                        wn++;   // have a valid up intersect
                    }

                }
            }
            else
            {                        // start y > P.y (no test needed)
                if (polygon[(i + 1) % n].Y <= point.Y)     // a downward crossing
                {
                    var orientation = OrientationTest(polygon[i], polygon[(i + 1) % n], point); // P right of edge

                    if (orientation < 0) //Count the edge
                    {
                        --wn;  // have a valid down intersect
                    }


                }
            }
        }

        // For the counter-clockwise unit square and (0.5,0.5), only edge (1,0)→(1,1) counts,
        // giving 1; the same square listed clockwise gives -1.
        return wn;
    }
    public static bool IsPointInPolygon(Point2D point, List<Point2D> polygon)
    {
        return WindingNumber(point, polygon) != 0;
    }
    public static bool IsPointInsideByRayCast(Point2D point, List<Point2D> polygon)
    {

        var count = 0;
        for (int i = 1; i <= polygon.Count; i++)
        {
            var current = polygon[i - 1];
            var next = polygon[i % polygon.Count];
            // Strict > places a vertex at exactly the point's height on one side, so only edges
            // truly straddling the horizontal ray toward +X are tested.
            if (current.Y > point.Y != next.Y > point.Y)
            {
                // With both ends to the right of the point the crossing must be to the right, so
                // no intersection is computed.
                if (current.X > point.X && next.X > point.X)
                {
                    count++;
                }
                else if (current.X > point.X != next.X > point.X)
                {
                    // The edge straddles the ray's height, so it is not horizontal, and
                    // LineIntersection's denominator is nonzero here.
                    var intersection = LineIntersection(current, next, new Point2D(point.X, point.Y), new Point2D(point.X + 1, point.Y));
                    if (intersection.X > point.X)
                    {
                        count++;
                    }
                }
            }
        }
        // An odd number of crossings to the right means the point is inside.
        if (count % 2 == 0)
        {
            return false;
        }
        return true;

    }
    public static void RemoveClosePoints(List<Point2D> points, double minDistance)
    {

        for (int i = points.Count - 1; i >= 0; i--)
        {
            // Point i is compared with its successor through cni, wrapping from the last point to
            // the first, and the successor is dropped when the result is below minDistance; the
            // Count > 1 check keeps at least one point.
            if (points.Count > 1 && points[i].cni(points[(i + 1) % points.Count]) < minDistance)
            {
                points.RemoveAt((i + 1) % points.Count);
            }
        }
    }
    public static void RemoveCollinearPoints(List<Point2D> points, double tolerance)
    {
        for (int i = points.Count - 1; i >= 0; i--)
        {
            var p2 = points[i];
            var p1 = points[(i + 1) % points.Count];
            var p = points[(i + 2) % points.Count];

            var vec1 = p1 - p2;
            var vec2 = p - p1;

            vec1.Normalize();
            vec2.Normalize();

            // The absolute value makes a straight continuation (dot 1) and a full reversal (dot
            // -1) both count, so the middle point of the triple (i, i+1, i+2) is dropped in either
            // case.
            var dot = Math.Abs(vec1.Dot(vec2));
            if (dot < 1 + tolerance)
            {
                if (dot > 1 - tolerance)
                {
                    points.RemoveAt((i + 1) % points.Count);
                }
            }
        }
    }
}
