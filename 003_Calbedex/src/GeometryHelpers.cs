using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;
using Box.FileSelection;

internal sealed class GeometryHelpers
{
    public static bool IsNonFinite(double value)
    {
        if (double.IsInfinity(value))
            return true;
        return double.IsNaN(value);
    }

    public static bool IsNonFinite(Point2D point)
    {
        if (IsNonFinite(point.X))
            return true;
        return IsNonFinite(point.Y);
    }

    public static Matrix2D CreateIdentityMatrix()
    {
        Matrix2D matrix = new Matrix2D();
        matrix.SetIdentity();
        return matrix;
    }

    public static Bounds2D BuildShapeFromPoints(List<Point2D> points)
    {
        Bounds2D bounds = new Bounds2D();
        foreach (Point2D point in points)
        {
            bounds.Include(point);
        }
        return bounds;
    }

    public static Bounds2D CreateRectangle(double x, double y, double width, double height)
    {
        return new Bounds2D(new Point2D(x, y), new Point2D(x + width, y + height));
    }

    public static Bounds2D TransformShape(Bounds2D bounds, Matrix2D matrix)
    {
        Bounds2D result = new Bounds2D();
        result.Include(matrix.Transform(bounds.Min));
        result.Include(matrix.Transform(bounds.Max));
        result.Include(matrix.Transform(new Point2D(bounds.Min.X, bounds.Max.Y)));
        result.Include(matrix.Transform(new Point2D(bounds.Max.X, bounds.Min.Y)));
        return result;
    }
}
