/*
 * Static helpers that check numbers and points for NaN or infinity and build identity matrices and
 * bounding boxes from points or rectangles.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class GeometryHelpers
{
    public static bool IsInvalidNumber(double value)
    {
        return double.IsInfinity(value) || double.IsNaN(value);
    }

    public static bool IsInvalidPoint(Vector2 point)
    {
        return IsInvalidNumber(point.X) || IsInvalidNumber(point.Y);
    }

    public static Matrix2D CreateEmptyShape()
    {
        Matrix2D matrix = new Matrix2D();
        matrix.SetIdentity();
        return matrix;
    }

    public static BoundingBox ToPolyline(List<Vector2> points)
    {
        // The box is grown by each point in turn; an empty list returns the box as the default
        // constructor leaves it.
        BoundingBox box = new BoundingBox();
        foreach (Vector2 point in points)
        {
            box.Expand(point);
        }
        return box;
    }

    public static BoundingBox CreateRectangle(double x, double y, double width, double height)
    {
        return new BoundingBox(new Vector2(x, y), new Vector2(x + width, y + height));
    }

    public static BoundingBox TransformRectangle(BoundingBox box, Matrix2D matrix)
    {
        BoundingBox result = new BoundingBox();
        // The result encloses the transformed corners, so a rotation gives an axis-aligned box
        // that can be larger than the original.
        result.Expand(matrix.Transform(box.Corners().ToArray()));
        return result;
    }
}
