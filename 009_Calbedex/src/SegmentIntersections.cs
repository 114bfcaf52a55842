/*
 * Finds where a 2D line segment or arc meets the sides of an axis-aligned box. For a segment, each
 * side's line is written as a*x + b*y = c and solved against the segment's line by IntersectLines.
 * A hit is kept only if it lies within that side's range and inside the segment's bounding
 * rectangle. For an arc, each side is parametrized from a corner, and IntersectCircle solves a
 * quadratic in t against the circle through the arc's start. A point on a corner can be found from
 * two sides and then appears twice.
 */
using System;
using System.Collections.Generic;

internal sealed class SegmentIntersections
{
    public static List<Vector2> GetIntersections(
        BoundingBox box,
        LineSegment segment
    )
    {
        var s = new List<Vector2>();

        Vector2? pt;

        pt = IntersectLines(segment, 0, box.Max.X - box.Min.X,
            (box.Max.X - box.Min.X) * box.Min.Y
                );
        if (pt != null)
        {
            if (box.Min.X <= pt.Value.X &&
                pt.Value.X <= box.Max.X &&
                IsWithinSegmentBounds(segment, pt.Value) == true
               )
            {
                s.Add(pt.Value);
            }
        }

        pt = IntersectLines(segment, 0, box.Max.X - box.Min.X,
            (box.Max.X - box.Min.X) * box.Max.Y
                );
        if (pt != null)
        {
            if (box.Min.X <= pt.Value.X &&
                pt.Value.X <= box.Max.X &&
                IsWithinSegmentBounds(segment, pt.Value) == true
               )
            {
                s.Add(pt.Value);
            }
        }

        // With height h, the line h*x + 0*y = h*minX is x = minX, the left side. The next call
        // uses maxX, the right side.
        pt = IntersectLines(segment, box.Max.Y - box.Min.Y, 0,
            (box.Max.Y - box.Min.Y) * box.Min.X
                );
        if (pt != null)
        {
            if (box.Min.Y <= pt.Value.Y &&
                pt.Value.Y <= box.Max.Y &&
                IsWithinSegmentBounds(segment, pt.Value) == true
               )
            {
                s.Add(pt.Value);
            }
        }

        pt = IntersectLines(segment, box.Max.Y - box.Min.Y, 0,
            (box.Max.Y - box.Min.Y) * box.Max.X
                );
        if (pt != null)
        {
            if (box.Min.Y <= pt.Value.Y &&
                pt.Value.Y <= box.Max.Y &&
                IsWithinSegmentBounds(segment, pt.Value) == true
               )
            {
                s.Add(pt.Value);
            }
        }

        return s;
    }

    public static List<Vector2> GetIntersections(
        BoundingBox box,
        ArcEntity arc
    )
    {
        var s = new List<Vector2>();

        // Only arc.Start and arc.Center are read, so the points are those of the full circle on
        // the four sides. The sides run bottom and left from the minimum corner, then top and
        // right from the maximum corner.
        s.AddRange(IntersectCircle(arc.Start, arc.Center, box.Min.X,
            box.Min.Y, box.Max.X - box.Min.X, 0
                ));
        s.AddRange(IntersectCircle(arc.Start, arc.Center, box.Min.X,
            box.Min.Y, 0, box.Max.Y - box.Min.Y
                ));
        s.AddRange(IntersectCircle(arc.Start, arc.Center, box.Max.X,
            box.Max.Y, box.Min.X - box.Max.X, 0
                ));
        s.AddRange(IntersectCircle(arc.Start, arc.Center, box.Max.X,
            box.Max.Y, 0, box.Min.Y - box.Max.Y
                ));

        return s;
    }

    private static bool IsWithinSegmentBounds(LineSegment segment, Vector2 o)
    {
        LineSegment b = segment;
        var bx = b.StartPoint.X;
        Vector2 p = o;
        // The point already lies on the segment's line, so being inside the segment's bounding
        // rectangle, in either direction, means it lies on the segment.
        if (bx <= p.X && p.X <= b.EndPoint.X || b.EndPoint.X <= o.X && o.X <= b.StartPoint.X)
        {
            return b.StartPoint.Y <= o.Y && o.Y <= b.EndPoint.Y ||
                   b.EndPoint.Y <= o.Y && o.Y <= b.StartPoint.Y;
        }

        return false;
    }

    private static Vector2? IntersectLines(
        LineSegment segment,
        double lineA,
        double lineB,
        double lineC
    )
    {
        // The segment's line is (y2-y1)*x + (x1-x2)*y = f1, solved with the given line by Cramer's
        // rule. Example: segment (0,0)-(2,2) against 4*y = 4 gives det 8 and the point (1,1).
        var maxY_srcY = segment.EndPoint.Y - segment.StartPoint.Y;
        var srcX_minX = segment.StartPoint.X - segment.EndPoint.X;
        var f1 = maxY_srcY * segment.StartPoint.X + srcX_minX *
            segment.StartPoint.Y;
        var a = maxY_srcY * lineB - lineA * srcX_minX;
        // A zero determinant means the lines are parallel or the side line has collapsed, so there
        // is no single point.
        if (a == 0)
        {
            return null;
        }

        // Rounding to 10 decimals keeps results that should land exactly on a box side from
        // failing the range checks.
        var x = Math.Round((lineB * f1 - srcX_minX * lineC) / a, 10);
        var y = Math.Round((maxY_srcY * lineC - lineA * f1) / a, 10);
        return new(x, y);
    }

    private static List<Vector2> IntersectCircle(
        Vector2 point0,
        Vector2 point1,
        double cx,
        double cy,
        double rx,
        double ry
    )
    {
        var s = new List<Vector2>();
        // The radius is the distance from the arc start to the center.
        var length = Math.Sqrt(
            (point0.X - point1.X) * (point0.X - point1.X) + (point0.Y -
                point1.Y) *
            (point0.Y - point1.Y)
        );
        // a = |d|^2, b = 2*d·(corner-center) and c = |corner-center|^2 - r^2, with t in [0,1]
        // keeping the point on the side. Example: center (0,0), radius 1 and the bottom side from
        // (-2,-1) with d = (4,0) give a=16, b=-16 and c=4. Then delta is 0 and t is 0.5, giving
        // the tangent point (0,-1).
        var a = rx * rx + ry * ry;
        var b = 2 * (rx * (cx - point1.X) + ry * (cy - point1.Y));
        var c = (cx - point1.X) * (cx - point1.X) + (cy - point1.Y) *
            (cy - point1.Y) - length *
            length;
        var delta = b * b - 4 * a * c;
        // A zero discriminant means the side touches the circle at one point; a negative one means
        // there is no hit.
        if (delta == 0)
        {
            var t = -b / (2 * a);
            if (0 <= t && t <= 1.0)
            {
                s.Add(new(cx + rx * t, cy + ry * t));
            }
        }
        else if (delta > 0)
        {
            var sartDelta = Math.Sqrt(delta);
            var t1 = (-b + sartDelta) / (2 * a);
            if (0 <= t1 && t1 <= 1.0)
            {
                s.Add(new(cx + rx * t1, cy + ry * t1));
            }

            var t2 = (-b - sartDelta) / (2 * a);
            if (0 <= t2 && t2 <= 1.0)
            {
                s.Add(new(cx + rx * t2, cy + ry * t2));
            }
        }

        return s;
    }
}
