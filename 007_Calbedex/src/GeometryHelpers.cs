using System;

internal static class GeometryHelpers
{
    /// <summary>
    /// Builds the line through point with the given direction's normal; distance is the negated dot
    /// product so the point satisfies the equation.
    /// </summary>
    public static LineEquation CreateConnection(Point3D direction, Point3D point)
    {
        Point3D normal = Point3D.hjd(direction);
        double distance = -Point3D.hjb(normal, point);
        return new LineEquation(normal, distance);
    }

    /// <summary>
    /// Uses Asin of half the chord length, which stays accurate near 0 and π where Acos loses
    /// precision; obtuse pairs use the sum chord. tolerance is not read.
    /// </summary>
    public static double ComputeAngle(Point3D first, Point3D second, double tolerance)
    {
        first.hjd();
        second.hjd();
        if (!(Point3D.hjb(first, second) >= 0d))
        {
            Point3D sum = -first - second;
            return Math.PI - 2d * Math.Asin(sum.hiy() / 2d);
        }
        Point3D difference = first - second;
        return 2d * Math.Asin(difference.hiy() / 2d);
    }

    /// <summary>
    /// Conjugates matrix by a shift so it acts about origin rather than the world origin.
    /// </summary>
    public static Matrix4 Transform(Point3D origin, Matrix4 matrix)
    {
        Matrix4 shift = Matrix4.TranslationFromVector(-origin);
        return shift * matrix * Matrix4.Inverse(shift);
    }

    public static bool IsRightAngle(Point3D first, Point3D second, double tolerance)
    {
        // The passed tolerance is compared against the angle difference in radians.
        return Math.Abs(ComputeAngle(first, second, 0.001) - Math.PI / 2d) < tolerance;
    }

    public static bool IsParallel(Point3D first, Point3D second, double tolerance)
    {
        // Dot over product of lengths is the cosine; zero-length inputs divide by zero.
        return Math.Abs(Point3D.hjb(first, second) / (first.hiy() * second.hiy())) > 1d - tolerance;
    }
}
