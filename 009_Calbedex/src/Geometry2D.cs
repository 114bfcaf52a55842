/*
 * Stateless 2D geometry on Vector2: orientation tests, segment and line intersection, distances to
 * segments, lines and boxes, point-in-polygon tests and in-place polygon clean-up. Polygons are
 * vertex lists treated as closed rings, with the last vertex joined to the first through modulo
 * indexing. The containment classifiers build on SegmentsIntersect and IsCounterClockwise. The
 * ray-casting test calls LineIntersection for edges that straddle the point's X.
 */
using System;
using System.Collections.Generic;

internal sealed class Geometry2D
{
    /// <summary>
    /// Determinant of the rows (a, b) and (c, d); for example (1, 2, 3, 4) gives 1*4 - 2*3 = -2.
    /// </summary>
    public static double Determinant2x2(double a, double b, double c, double d)
    {
        return a * d - b * c;
    }

    /// <summary>
    /// True when the cross product of b - a and c - a is positive; collinear triples give false
    /// because the comparison is strict.
    /// </summary>
    private static bool IsCounterClockwise(Vector2 a, Vector2 b, Vector2 c)
    {
        return (c.Y - a.Y) * (b.X - a.X) > (b.Y - a.Y) * (c.X - a.X);
    }

    /// <summary>
    /// The segments cross only when a and b lie on opposite sides of cd and c and d lie on opposite
    /// sides of ab.
    /// </summary>
    public static bool SegmentsIntersect(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
    {
        if (IsCounterClockwise(a, c, d) == IsCounterClockwise(b, c, d))
        {
            return false;
        }

        return IsCounterClockwise(a, b, c) != IsCounterClockwise(a, b, d);
    }

    /// <summary>
    /// Meets the infinite lines through a, b and c, d by Cramer's rule, so the result need not lie
    /// on either segment; parallel lines make the denominator zero, which gives infinity or NaN
    /// rather than an exception.
    /// </summary>
    public static Vector2 LineIntersection(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
    {
        double x1 = a.X;
        double x2 = b.X;
        double x3 = c.X;
        double x4 = d.X;
        double y1 = a.Y;
        double y2 = b.Y;
        double y3 = c.Y;
        double y4 = d.Y;
        double x = Determinant2x2(Determinant2x2(x1, y1, x2, y2), x1 - x2, Determinant2x2(x3, y3, x4, y4), x3 - x4) / Determinant2x2(x1 - x2, y1 - y2, x3 - x4, y3 - y4);
        double y = Determinant2x2(Determinant2x2(x1, y1, x2, y2), y1 - y2, Determinant2x2(x3, y3, x4, y4), y3 - y4) / Determinant2x2(x1 - x2, y1 - y2, x3 - x4, y3 - y4);
        return new Vector2(x, y);
    }

    /// <summary>
    /// t / denominator is the hit's parameter along ab and s / denominator its parameter along cd;
    /// both must fall inside their segment, shrunk by a tolerance measured in cross-product units
    /// rather than distance. Example: a=(0,0), b=(2,0), c=(1,-1), d=(1,1) gives s = t = -2,
    /// denominator -4, ratio 0.5 and the point (1,0).
    /// </summary>
    public static Vector2? SegmentIntersectionPoint(Vector2 a, Vector2 b, Vector2 c, Vector2 d, double tolerance)
    {
        Vector2 first = b - a;
        Vector2 second = d - c;
        Vector2 offset = c - a;
        double s = offset.Dot(new Vector2(-first.Y, first.X));
        double t = offset.Dot(new Vector2(-second.Y, second.X));
        double denominator = first.Dot(new Vector2(-second.Y, second.X));
        // The bounds flip with the sign of the denominator; for parallel segments (zero
        // denominator) a positive tolerance makes the else branch return null.
        if (denominator > 0d)
        {
            if (s < 0d + tolerance || s + tolerance > denominator)
            {
                return null;
            }

            if (t < 0d + tolerance || t + tolerance > denominator)
            {
                return null;
            }
        }
        else
        {
            if (s + tolerance > 0d || s < denominator + tolerance)
            {
                return null;
            }

            if (t + tolerance > 0d || t < denominator + tolerance)
            {
                return null;
            }
        }

        double ratio = s / denominator;
        return c + (d - c) * ratio;
    }

    /// <summary>
    /// Distance to the axis-aligned box, zero inside or on it; point (5,1) with box (0,0)-(3,3)
    /// gives dx 2, dy 0 and result 2.
    /// </summary>
    public static double BoxDistance(Vector2 point, Vector2 min, Vector2 max)
    {
        double dx = Math.Max(0d, Math.Max(min.X - point.X, point.X - max.X));
        double dy = Math.Max(0d, Math.Max(min.Y - point.Y, point.Y - max.Y));
        return Math.Sqrt(dx * dx + dy * dy);
    }

    /// <summary>
    /// Mode 1 picks the even-odd rule, any other value the nonzero winding rule.
    /// </summary>
    public static int ClassifyContainment(List<Vector2> points, List<List<Vector2>> polygons, int mode)
    {
        if (mode == 1)
        {
            return ClassifyOddEvenContainment(points, polygons);
        }

        return ClassifyWindingContainment(points, polygons);
    }

    /// <summary>
    /// Returns 1 if every point is inside the polygon set and -1 if every point is outside. It
    /// returns 0 when the points disagree, when points is empty, or when a segment between
    /// consecutive points (no wrap) crosses an edge. Crossings are summed over all polygons, so
    /// inner rings act as holes, and rays run toward a distant diagonal point.
    /// </summary>
    public static int ClassifyOddEvenContainment(List<Vector2> points, List<List<Vector2>> polygons)
    {
        Vector2 far = new Vector2(1e+30, 1e+30);
        bool inside = false;
        bool outside = false;
        for (int i = 0; i < points.Count; i++)
        {
            int crossings = 0;
            for (int p = 0; p < polygons.Count; p++)
            {
                for (int j = 0; j < polygons[p].Count; j++)
                {
                    if (SegmentsIntersect(polygons[p][j % polygons[p].Count], polygons[p][(j + 1) % polygons[p].Count], points[i], far))
                    {
                        crossings++;
                    }
                }
            }

            if (crossings % 2 == 0)
            {
                outside = true;
            }
            else
            {
                inside = true;
            }

            // Once both kinds have been seen the result is already 0, so the loop stops early.
            if (outside && inside)
            {
                return 0;
            }
        }

        for (int p = 0; p < polygons.Count; p++)
        {
            for (int j = 0; j < polygons[p].Count; j++)
            {
                for (int k = 0; k < points.Count - 1; k++)
                {
                    if (SegmentsIntersect(polygons[p][j % polygons[p].Count], polygons[p][(j + 1) % polygons[p].Count], points[k], points[k + 1]))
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

    /// <summary>
    /// Same contract, but each crossing adds +1 or -1 depending on the point's side of the edge,
    /// and only a zero total counts as outside.
    /// </summary>
    public static int ClassifyWindingContainment(List<Vector2> points, List<List<Vector2>> polygons)
    {
        Vector2 far = new Vector2(1e+30, 1e+30);
        bool inside = false;
        bool outside = false;
        for (int i = 0; i < points.Count; i++)
        {
            int winding = 0;
            for (int p = 0; p < polygons.Count; p++)
            {
                for (int j = 0; j < polygons[p].Count; j++)
                {
                    if (SegmentsIntersect(polygons[p][j % polygons[p].Count], polygons[p][(j + 1) % polygons[p].Count], points[i], far))
                    {
                        if (IsCounterClockwise(points[i], polygons[p][j % polygons[p].Count], polygons[p][(j + 1) % polygons[p].Count]))
                        {
                            winding--;
                        }
                        else
                        {
                            winding++;
                        }
                    }
                }
            }

            if (winding == 0)
            {
                outside = true;
            }
            else
            {
                inside = true;
            }

            if (outside && inside)
            {
                return 0;
            }
        }

        for (int p = 0; p < polygons.Count; p++)
        {
            for (int j = 0; j < polygons[p].Count; j++)
            {
                for (int k = 0; k < points.Count - 1; k++)
                {
                    if (SegmentsIntersect(polygons[p][j % polygons[p].Count], polygons[p][(j + 1) % polygons[p].Count], points[k], points[k + 1]))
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

    /// <summary>
    /// SignedArea is negative for a counter-clockwise ring in a y-up frame, so that case returns
    /// true; zero-area rings return false.
    /// </summary>
    public static bool IsPolygonCounterClockwise(List<Vector2> polygon)
    {
        return SignedArea(polygon) < 0d;
    }

    /// <summary>
    /// Sums x[i+1]*y[i] - x[i]*y[i+1], the usual shoelace term negated. The square
    /// (0,0),(1,0),(1,1),(0,1) gives terms 0, -1, -1, 0, so the area is -1.
    /// </summary>
    public static double SignedArea(List<Vector2> polygon)
    {
        double sum = 0d;
        int i = 0;
        while (i < polygon.Count)
        {
            sum += polygon[(i + 1) % polygon.Count].X * polygon[i].Y - polygon[i].X * polygon[(i + 1) % polygon.Count].Y;
            i++;
        }

        return 0.5 * sum;
    }

    /// <summary>
    /// The parameters are not range-checked, so the point may lie on the extension of either
    /// segment.
    /// </summary>
    public static Vector2? SegmentIntersection(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
    {
        Vector2? parameters = ComputeIntersectionParameters(a, b, c, d);
        if (!parameters.HasValue)
        {
            return null;
        }

        return new Vector2(a.X + parameters.Value.X * (b.X - a.X), a.Y + parameters.Value.X * (b.Y - a.Y));
    }

    /// <summary>
    /// Returns (u, v) with a + u(b - a) = c + v(d - c), or null when the denominator's magnitude is
    /// under the absolute threshold 1e-5. Example: a=(0,0), b=(2,0), c=(1,-1), d=(1,1) gives
    /// denominator 4 and (0.5, 0.5).
    /// </summary>
    public static Vector2? ComputeIntersectionParameters(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
    {
        double x1 = a.X;
        double y1 = a.Y;
        double x2 = b.X;
        double y2 = b.Y;
        double x3 = c.X;
        double y3 = c.Y;
        double x4 = d.X;
        double y4 = d.Y;
        double denominator = (y4 - y3) * (x2 - x1) - (x4 - x3) * (y2 - y1);
        if (Math.Abs(denominator) < 1E-05)
        {
            return null;
        }

        denominator = 1d / denominator;
        double first = ((x4 - x3) * (y1 - y3) - (y4 - y3) * (x1 - x3)) * denominator;
        double second = ((x2 - x1) * (y1 - y3) - (y2 - y1) * (x1 - x3)) * denominator;
        return new Vector2(first, second);
    }

    /// <summary>
    /// Uses the nearer endpoint when the point's projection falls outside the segment, otherwise
    /// the perpendicular distance to the line.
    /// </summary>
    public static double DistanceToSegment(Vector2 start, Vector2 end, Vector2 point)
    {
        Vector2 direction = end - start;
        Vector2 fromStart = point - start;
        if (direction.Dot(fromStart) < 0d)
        {
            return fromStart.Length();
        }

        Vector2 fromEnd = point - end;
        if (direction.Dot(fromEnd) > 0d)
        {
            return fromEnd.Length();
        }

        Vector2 normal = new Vector2(-direction.Y, direction.X);
        normal.Normalize();
        return Math.Abs(normal.Dot(fromStart));
    }

    /// <summary>
    /// Positive on the left of start-to-end; start (0,0), end (2,0) and point (1,3) give 3.
    /// </summary>
    public static double SignedDistanceToLine(Vector2 start, Vector2 end, Vector2 point)
    {
        Vector2 direction = end - start;
        direction.Normalize();
        Vector2 fromStart = point - start;
        Vector2 normal = new Vector2(-direction.Y, direction.X);
        normal.Normalize();
        return normal.Dot(fromStart);
    }

    /// <summary>
    /// With requireAll the result starts true and is ANDed, otherwise it starts false and is ORed,
    /// so an empty list returns requireAll.
    /// </summary>
    public static bool IsPointInPolygonSet(Vector2 point, List<List<Vector2>> polygons, bool requireAll)
    {
        bool result = requireAll;
        foreach (List<Vector2> polygon in polygons)
        {
            if (requireAll)
            {
                result &= IsPointInPolygonByRayCasting(point, polygon);
            }
            else
            {
                result |= IsPointInPolygonByRayCasting(point, polygon);
            }
        }

        return result;
    }

    /// <summary>
    /// Positive when c lies to the left of the direction from a to b.
    /// </summary>
    public static double CrossProduct2D(Vector2 a, Vector2 b, Vector2 c)
    {
        return (b.X - a.X) * (c.Y - a.Y) - (c.X - a.X) * (b.Y - a.Y);
    }

    /// <summary>
    /// Upward crossings with the point on the left add 1, and downward ones with it on the right
    /// subtract 1. The &lt;= versus &gt; comparison counts a vertex at the point's height exactly
    /// once. An empty polygon gives 0.
    /// </summary>
    public static int WindingNumber(Vector2 point, List<Vector2> polygon)
    {
        int count = polygon.Count;
        int winding = 0;
        for (int i = 0; i < count; i++)
        {
            if (polygon[i].Y <= point.Y)
            {
                if (polygon[(i + 1) % count].Y > point.Y && CrossProduct2D(polygon[i], polygon[(i + 1) % count], point) > 0d)
                {
                    winding++;
                }
            }
            else if (polygon[(i + 1) % count].Y <= point.Y && CrossProduct2D(polygon[i], polygon[(i + 1) % count], point) < 0d)
            {
                winding--;
            }
        }

        return winding;
    }

    public static bool IsPointInPolygon(Vector2 point, List<Vector2> polygon)
    {
        return WindingNumber(point, polygon) != 0;
    }

    /// <summary>
    /// Counts edges that strictly straddle the point's height and cross the ray toward +X; an odd
    /// count means inside. Edges that also straddle the point's X are resolved with
    /// LineIntersection against the horizontal line, which is not parallel to such an edge.
    /// </summary>
    public static bool IsPointInPolygonByRayCasting(Vector2 point, List<Vector2> polygon)
    {
        int crossings = 0;
        for (int i = 1; i <= polygon.Count; i++)
        {
            if (polygon[i - 1].Y > point.Y != polygon[i % polygon.Count].Y > point.Y)
            {
                if (polygon[i - 1].X > point.X && polygon[i % polygon.Count].X > point.X)
                {
                    crossings++;
                }
                else if (polygon[i - 1].X > point.X != polygon[i % polygon.Count].X > point.X && LineIntersection(polygon[i - 1], polygon[i % polygon.Count], new Vector2(point.X, point.Y), new Vector2(point.X + 1d, point.Y)).X > point.X)
                {
                    crossings++;
                }
            }
        }

        if (crossings % 2 != 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Deletes in place each successor closer than minDistance, wrapping from last to first; the
    /// Count &gt; 1 check keeps one point.
    /// </summary>
    public static void RemoveClosePoints(List<Vector2> points, double minDistance)
    {
        for (int i = points.Count - 1; i >= 0; i--)
        {
            if (points.Count > 1 && points[i].DistanceTo(points[(i + 1) % points.Count]) < minDistance)
            {
                points.RemoveAt((i + 1) % points.Count);
            }
        }
    }

    /// <summary>
    /// Deletes in place the middle of each triple whose unit directions have an absolute dot within
    /// tolerance of 1, so reversals go as well as straight runs. Tolerance 0.01 removes turns under
    /// about 8.1 degrees from either.
    /// </summary>
    public static void RemoveNearlyCollinearPoints(List<Vector2> points, double tolerance)
    {
        for (int i = points.Count - 1; i >= 0; i--)
        {
            Vector2 previous = points[i];
            Vector2 current = points[(i + 1) % points.Count];
            Vector2 next = points[(i + 2) % points.Count];
            Vector2 incoming = current - previous;
            Vector2 outgoing = next - current;
            incoming.Normalize();
            outgoing.Normalize();
            double alignment = Math.Abs(incoming.Dot(outgoing));
            if (alignment < 1d + tolerance)
            {
                if (alignment > 1d - tolerance)
                {
                    points.RemoveAt((i + 1) % points.Count);
                }
            }
        }
    }
}
