/*
 * Finds where a line segment, or the circle of an arc, crosses the four edges of an axis-aligned
 * box whose lower corner is lww and upper corner is lwx, as the range checks assume. Segment hits
 * come from intersecting infinite lines, then keeping only points inside both the edge and the
 * segment. Arc hits come from solving each edge as a parametric segment against the circle. A hit
 * at a corner can be reported twice, once for each edge through it.
 */
using System;
using System.Collections.Generic;

internal sealed class Intersector
{
    public static List<Vector2> IntersectEdges(BoundingBox2 box, LineSegment segment)
    {
        var result = new List<Vector2>();
        double width = box.lwx.X - box.lww.X;
        double height = box.lwx.Y - box.lww.Y;

        // This is the edge y = lww.Y, scaled by width. A zero-width box makes a and b both zero,
        // so the determinant is zero and no hit is reported.
        Vector2? hit = IntersectLine(segment, 0d, width, width * box.lww.Y);
        if (hit.HasValue && box.lww.X <= hit.Value.X && hit.Value.X <= box.lwx.X && IsOnSegment(segment, hit.Value))
        {
            result.Add(hit.Value);
        }

        hit = IntersectLine(segment, 0d, width, width * box.lwx.Y);
        if (hit.HasValue && box.lww.X <= hit.Value.X && hit.Value.X <= box.lwx.X && IsOnSegment(segment, hit.Value))
        {
            result.Add(hit.Value);
        }

        // Vertical edges are x = lww.X here and x = lwx.X below, scaled by height, so a
        // zero-height box skips them in the same way.
        hit = IntersectLine(segment, height, 0d, height * box.lww.X);
        if (hit.HasValue && box.lww.Y <= hit.Value.Y && hit.Value.Y <= box.lwx.Y && IsOnSegment(segment, hit.Value))
        {
            result.Add(hit.Value);
        }

        hit = IntersectLine(segment, height, 0d, height * box.lwx.X);
        if (hit.HasValue && box.lww.Y <= hit.Value.Y && hit.Value.Y <= box.lwx.Y && IsOnSegment(segment, hit.Value))
        {
            result.Add(hit.Value);
        }

        return result;
    }

    public static List<Vector2> IntersectEdges(BoundingBox2 box, ArcShape arc)
    {
        var result = new List<Vector2>();
        double width = box.lwx.X - box.lww.X;
        double height = box.lwx.Y - box.lww.Y;

        // Only StartPoint and Center are used, so hits lie anywhere on the full circle of radius
        // |StartPoint − Center|. Edges run bottom and left from lww, then top and right backwards
        // from lwx.
        result.AddRange(IntersectCircle(arc.StartPoint, arc.Center, box.lww.X, box.lww.Y, width, 0d));
        result.AddRange(IntersectCircle(arc.StartPoint, arc.Center, box.lww.X, box.lww.Y, 0d, height));
        result.AddRange(IntersectCircle(arc.StartPoint, arc.Center, box.lwx.X, box.lwx.Y, -width, 0d));
        result.AddRange(IntersectCircle(arc.StartPoint, arc.Center, box.lwx.X, box.lwx.Y, 0d, -height));

        return result;
    }

    private static bool IsOnSegment(LineSegment segment, Vector2 point)
    {
        // The point already lies on the segment's line, so being inside both coordinate ranges,
        // ends included, puts it on the segment.
        bool withinX = (segment.Start.X <= point.X && point.X <= segment.End.X)
                       || (segment.End.X <= point.X && point.X <= segment.Start.X);
        if (!withinX)
        {
            return false;
        }

        return (segment.Start.Y <= point.Y && point.Y <= segment.End.Y)
               || (segment.End.Y <= point.Y && point.Y <= segment.Start.Y);
    }

    /// <summary>
    /// Intersects the line through the segment with the line a * x + b * y = c.
    /// </summary>
    private static Vector2? IntersectLine(LineSegment segment, double a, double b, double c)
    {
        // Writes the segment's line as segmentA·x + segmentB·y = segmentC and solves it with the
        // edge line by Cramer's rule. Example: segment (0,0)-(2,2) gives 2x − 2y = 0; with y = 1
        // (a=0, b=1, c=1) the determinant is 2 and the hit is (1,1).
        double segmentA = segment.End.Y - segment.Start.Y;
        double segmentB = segment.Start.X - segment.End.X;
        double segmentC = segmentA * segment.Start.X + segmentB * segment.Start.Y;
        double determinant = segmentA * b - a * segmentB;
        // Parallel or coincident lines, or a zero-length segment, give a zero determinant, so a
        // segment lying along an edge yields no hit for that edge.
        if (determinant == 0d)
        {
            return null;
        }

        // Coordinates are rounded to 10 decimal places before the range checks in IntersectEdges
        // compare them.
        double x = Math.Round((b * segmentC - segmentB * c) / determinant, 10);
        double y = Math.Round((segmentA * c - a * segmentC) / determinant, 10);
        return new Vector2(x, y);
    }

    /// <summary>
    /// Intersects the circle through pointOnCircle around center with the edge starting at (startX, startY) along (dirX, dirY).
    /// </summary>
    private static List<Vector2> IntersectCircle(Vector2 pointOnCircle, Vector2 center, double startX, double startY, double dirX, double dirY)
    {
        var result = new List<Vector2>();
        double radius = Math.Sqrt((pointOnCircle.X - center.X) * (pointOnCircle.X - center.X) + (pointOnCircle.Y - center.Y) * (pointOnCircle.Y - center.Y));
        // Substituting start + t·dir into the circle gives a·t² + b·t + c = 0, and keeping t in
        // [0, 1] keeps hits on the edge. Example: center (0,0), radius 1, start (-2,0), dir (4,0)
        // gives a=16, b=-16, c=3, discriminant 64, t = 0.75 and 0.25, hits (1,0) and (-1,0).
        double a = dirX * dirX + dirY * dirY;
        double b = 2d * (dirX * (startX - center.X) + dirY * (startY - center.Y));
        double c = (startX - center.X) * (startX - center.X) + (startY - center.Y) * (startY - center.Y) - radius * radius;
        double discriminant = b * b - 4d * a * c;
        double t;

        // An exactly zero discriminant means a single tangent point; a tiny rounding error instead
        // gives two close roots or none.
        if (discriminant == 0d)
        {
            t = -b / (2d * a);
            if (0d <= t && t <= 1d)
            {
                result.Add(new Vector2(startX + dirX * t, startY + dirY * t));
            }
        }
        else if (discriminant > 0d)
        {
            double root = Math.Sqrt(discriminant);
            t = (-b + root) / (2d * a);
            if (0d <= t && t <= 1d)
            {
                result.Add(new Vector2(startX + dirX * t, startY + dirY * t));
            }

            t = (-b - root) / (2d * a);
            if (0d <= t && t <= 1d)
            {
                result.Add(new Vector2(startX + dirX * t, startY + dirY * t));
            }
        }

        return result;
    }
}
