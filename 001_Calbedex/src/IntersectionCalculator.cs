using System;
using System.Collections.Generic;

/// <summary>
/// Bounds corners are Min (minimum) and Max (maximum), as the range checks below require.
/// </summary>
internal sealed class IntersectionCalculator
{
    #region Split lines
    /// <summary>
    /// Intersects a segment with the sides of the bounds.
    /// </summary>
    public static List<Point2D> GetBoundaryIntersections(Bounds layer, Segment line)
    {
        // results
        List<Point2D> rtn = new List<Point2D>();

        // sides
        Point2D? val;
        // Each side line has the form dx*X + dy*Y = dk. Here dx=0 and dy=width give Y = Min.Y, the
        // bottom side. The second call gives the top side, and the two after it give the left and
        // right sides.
        val = GetLineIntersection(line, 0, layer.Max.X - layer.Min.X, (layer.Max.X - layer.Min.X) * layer.Min.Y);
        // A hit counts only if it lies on the side itself and also inside the segment's own
        // extent.
        if (val.HasValue) { if (layer.Min.X <= val.Value.X && val.Value.X <= layer.Max.X) { if (IsWithinSegment(line, val.Value)) { rtn.Add(val.Value); } } }
        val = GetLineIntersection(line, 0, layer.Max.X - layer.Min.X, (layer.Max.X - layer.Min.X) * layer.Max.Y);
        if (val.HasValue) { if (layer.Min.X <= val.Value.X && val.Value.X <= layer.Max.X) { if (IsWithinSegment(line, val.Value)) { rtn.Add(val.Value); } } }
        // A zero-height bounds makes every coefficient zero, so GetLineIntersection returns null
        // and this side is skipped.
        val = GetLineIntersection(line, layer.Max.Y - layer.Min.Y, 0, (layer.Max.Y - layer.Min.Y) * layer.Min.X);
        if (val.HasValue) { if (layer.Min.Y <= val.Value.Y && val.Value.Y <= layer.Max.Y) { if (IsWithinSegment(line, val.Value)) { rtn.Add(val.Value); } } }
        val = GetLineIntersection(line, layer.Max.Y - layer.Min.Y, 0, (layer.Max.Y - layer.Min.Y) * layer.Max.X);
        if (val.HasValue) { if (layer.Min.Y <= val.Value.Y && val.Value.Y <= layer.Max.Y) { if (IsWithinSegment(line, val.Value)) { rtn.Add(val.Value); } } }

        // result
        return rtn;
    }
    /// <summary>
    /// Intersects an arc with the sides of the bounds.
    /// </summary>
    public static List<Point2D> GetSegmentIntersections(Bounds layer, ArcSegment ground)
    {
        // results
        List<Point2D> rtn = new List<Point2D>();
        // sides
        rtn.AddRange(GetCircleIntersections(
            ground.nou,
            ground.now,
            layer.Min.X,
            layer.Min.Y,
            layer.Max.X - layer.Min.X,
            0));
        // Each side is passed as a start corner plus an edge vector, and t runs over [0,1] along
        // it. The sides are bottom and left from Min, then top and right walked back from Max.
        rtn.AddRange(GetCircleIntersections(
            ground.nou,
            ground.now,
            layer.Min.X,
            layer.Min.Y,
            0,
            layer.Max.Y - layer.Min.Y));
        rtn.AddRange(GetCircleIntersections(
            ground.nou,
            ground.now,
            layer.Max.X,
            layer.Max.Y,
            layer.Min.X - layer.Max.X,
            0));
        rtn.AddRange(GetCircleIntersections(
            ground.nou,
            ground.now,
            layer.Max.X,
            layer.Max.Y,
            0,
            layer.Min.Y - layer.Max.Y));

        // result
        return rtn;
    }
    /// <summary>
    /// Determines whether point is within bounds of line.
    /// </summary>
    private static bool IsWithinSegment(Segment line, Point2D p)
    {
        // Box test on both axes in either direction. It is valid only because the point already
        // lies on the segment's line.
        return ((line.Start.X <= p.X && p.X <= line.End.X) || // horizontal alignment
            (line.End.X <= p.X && p.X <= line.Start.X)) && // inverted horizontal alignment
            ((line.Start.Y <= p.Y && p.Y <= line.End.Y) || // vertical aligment
            (line.End.Y <= p.Y && p.Y <= line.Start.Y));   // inverted vertical aligment
    }
    /// <summary>
    /// Determines the intersection.
    /// </summary>
    private static Point2D? GetLineIntersection(Segment line, double dx, double dy, double dk)
    {
        // The segment's line is written as x*X + y*Y = n, then solved against the side with
        // Cramer's rule.
        var x = line.End.Y - line.Start.Y;
        var y = line.Start.X - line.End.X;
        var n = x * line.Start.X + y * line.Start.Y;

        // A zero determinant means the lines are parallel, so there is no single crossing.
        var dn = x * dy - dx * y;
        if (dn == 0) { return null; }
        // Rounding to 10 places keeps floating error from failing the <= range checks. Example:
        // segment (0,0)-(2,2) against Y=1 with width 4 gives x=2, y=-2, n=0, dn=8, so the point is
        // (1,1).
        var x0 = Math.Round((dy * n - y * dk) / dn, 10);
        var y0 = Math.Round((x * dk - dx * n) / dn, 10);
        return new Point2D(x0, y0);
    }
    /// <summary>
    /// Determines the intersection between a line and a circle (round around).
    /// </summary>
    private static List<Point2D> GetCircleIntersections(
        Point2D line1,
        Point2D line2,
        double cr_x,
        double cr_y,
        double dx,
        double dy)
    {
        // results
        List<Point2D> results = new List<Point2D>();

        // pre
        double r = Math.Sqrt((line1.X - line2.X) * (line1.X - line2.X) +
            (line1.Y - line2.Y) * (line1.Y - line2.Y));

        // intersections
        double a, b, c, t;
        // Circle centred on line2 with radius |line1-line2|. Substituting P = C + t*D gives a*t^2
        // + b*t + c = 0.
        a = dx * dx + dy * dy;
        b = 2 * (dx * (cr_x - line2.X) + dy * (cr_y - line2.Y));
        c = (cr_x - line2.X) * (cr_x - line2.X) + (cr_y - line2.Y) * (cr_y - line2.Y) - r * r;
        double det = b * b - 4 * a * c;
        // A tangent touch gives one root, which counts once.
        if (det == 0)
        {
            t = -b / (2 * a);
            if (0 <= t && t <= 1) { results.Add(new Point2D(cr_x + dx * t, cr_y + dy * t)); }
        }
        else if (det > 0)
        {
            // Two roots; only those with t in [0,1] lie on this side.
            var ds = Math.Sqrt(det);
            t = (-b + ds) / (2 * a);
            if (0 <= t && t <= 1) { results.Add(new Point2D(cr_x + dx * t, cr_y + dy * t)); }
            t = (-b - ds) / (2 * a);
            if (0 <= t && t <= 1) { results.Add(new Point2D(cr_x + dx * t, cr_y + dy * t)); }
        }

        // result
        return results;
    }
    #endregion
}
