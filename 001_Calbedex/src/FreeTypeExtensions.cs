/*
 * Converts a SharpFont FTVector into a Point2D with double coordinates.
 */
using SharpFont;

internal static class FreeTypeExtensions
{
    public static Point2D ToVector2(this FTVector vector)
    {
        return new Point2D(vector.X.ToDouble(), vector.Y.ToDouble());
    }
}
