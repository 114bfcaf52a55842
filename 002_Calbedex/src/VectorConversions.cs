using SharpFont;

internal static class VectorConversions
{
    /// <summary>
    /// Turns each coordinate of a SharpFont vector into a double to build the point.
    /// </summary>
    public static Point2D2 ToPoint(this FTVector vector)
    {
        return new Point2D2 { X = vector.X.ToDouble(), Y = vector.Y.ToDouble() };
    }
}
