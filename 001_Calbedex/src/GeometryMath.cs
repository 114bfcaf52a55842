/// <summary>
/// Static 2D geometry helpers: finiteness checks on numbers and points, building Bounds from points
/// or from a corner and size, and mapping a Bounds through a Bounds3 transform.
/// </summary>
internal sealed class GeometryMath
{
    public static bool IsNonFinite(double value)
    {
        // True for either infinity or for NaN.
        if (!double.IsInfinity(value))
        {
            return double.IsNaN(value);
        }
        return true;
    }
    public static bool IsNonFinite(Point2D point)
    {
        if (!IsNonFinite(point.X))
        {
            return IsNonFinite(point.Y);
        }
        return true;
    }
    /// <summary>
    /// Builds a Bounds3 and resets it through SetIdentity before returning it.
    /// </summary>
    public static Bounds3 CreateDefault()
    {
        Bounds3 bounds = new Bounds3();
        bounds.SetIdentity();
        return bounds;
    }
    public static Bounds FromPoints(System.Collections.Generic.List<Point2D> points)
    {
        Bounds bounds = new Bounds();
        foreach (Point2D item in points)
        {
            bounds.Expand(item);
        }
        return bounds;
    }
    public static Bounds FromCornerAndSize(double x, double y, double width, double height)
    {
        // Example: corner (2, 3) with size 4×5 gives corners (2, 3) and (6, 8).
        return new Bounds(new Point2D(x, y), new Point2D(x + width, y + height));
    }
    public static Bounds Transform(Bounds bounds, Bounds3 transform)
    {
        // Only Min and Max are transformed, and the other two corners play no part in the result.
        return new Bounds(transform.Transform(bounds.Min), transform.Transform(bounds.Max));
    }
}
