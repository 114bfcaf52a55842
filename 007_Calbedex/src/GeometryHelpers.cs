/*
 * Small vector helpers: a line from a direction and a point, the angle between two vectors, a
 * matrix re-centred on a point, and tolerance tests for right angles and parallel vectors.
 */
using System;

internal static class GeometryHelpers
{
    public static LineEquation CreateConnection(Vector32 direction, Vector32 point)
    {
        Vector32 normal = Vector32.Normalize(direction);
        // The distance is chosen so that normal·point + distance is zero for the given point.
        double distance = -Vector32.Dot(normal, point);
        return new LineEquation(normal, distance);
    }

    /// <summary>
    /// Uses the chord formula 2·asin(|a−b|/2) on the normalized vectors, and π minus that for −a
    /// and −b when the dot product is negative or NaN. Example: (1,0) and (0,1) give a chord of √2,
    /// so the result is 2·π/4 = π/2.
    /// </summary>
    public static double ComputeAngle(Vector32 first, Vector32 second, double tolerance)
    {
        first.Normalize();
        second.Normalize();
        if (!(Vector32.Dot(first, second) >= 0d))
        {
            Vector32 sum = -first - second;
            return Math.PI - 2d * Math.Asin(sum.Length() / 2d);
        }
        Vector32 difference = first - second;
        return 2d * Math.Asin(difference.Length() / 2d);
    }

    public static Matrix4 Transform(Vector32 origin, Matrix4 matrix)
    {
        // Wraps matrix between the translation by −origin and its inverse, so the transform acts
        // relative to origin.
        Matrix4 shift = Matrix4.TranslationFromVector(-origin);
        return shift * matrix * Matrix4.Inverse(shift);
    }

    public static bool IsRightAngle(Vector32 first, Vector32 second, double tolerance)
    {
        return Math.Abs(ComputeAngle(first, second, 0.001) - Math.PI / 2d) < tolerance;
    }

    public static bool IsParallel(Vector32 first, Vector32 second, double tolerance)
    {
        // Compares |cos| with 1 − tolerance, so vectors pointing the same way and opposite ways
        // both count as parallel.
        return Math.Abs(Vector32.Dot(first, second) / (first.Length() * second.Length())) > 1d - tolerance;
    }
}
