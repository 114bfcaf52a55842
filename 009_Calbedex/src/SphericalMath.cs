using System;

//----------------------------------------------------------------------------------------------
// file:    SphericalMath.cs
// brief:   Angles, planes and rotations of direction vectors
//----------------------------------------------------------------------------------------------

//==============================================================================================
/// <summary>
/// class   SphericalMath
/// brief   Helper methods for angles between vectors
/// </summary>
//==============================================================================================
internal static class SphericalMath
{
    //   Plane with the normalized normal through the point
    //----------------------------------------------------------------------
    public static Plane2 ProjectPoint(Vector32 normal, Vector32 point)
    {
        // The normal is normalized, so distance is the signed offset of the plane from the origin
        // along the unit normal.
        Vector32 unit = Vector32.Normalize(normal);
        double distance = -Vector32.Dot(unit, point);

        return new Plane2(unit, distance);
    }

    //   Angle between two directions computed from the chord length
    //----------------------------------------------------------------------
    public static double ComputeArcDistance(Vector32 a, Vector32 b, double tolerance)
    {
        // These normalize only local copies if Vector32 is a value type; zero vectors give
        // undefined results.
        a.Normalize();
        b.Normalize();

        // Obtuse angles are computed from the chord to the opposite direction, which keeps Asin
        // away from its steep region near 1.
        if (!(Vector32.Dot(a, b) >= 0.0))
        {
            Vector32 chord = -a - b;
            // For opposite directions the chord is zero, which gives π.
            return Math.PI - 2.0 * Math.Asin(chord.Length() / 2.0);
        }

        Vector32 difference = a - b;
        // With unit vectors the chord length is 2·sin(θ/2); for example, a length of √2 gives θ =
        // π/2.
        return 2.0 * Math.Asin(difference.Length() / 2.0);
    }

    //   Apply the matrix about the given center
    //----------------------------------------------------------------------
    public static Matrix4x4 RotateVector(Vector32 center, Matrix4x4 rotation)
    {
        Matrix4x4 translation = Matrix4x4.CreateTranslation(-center);
        // This translates the center to the origin, applies the matrix, then moves back; the order
        // follows the multiplication convention of Matrix4x4.
        return translation * rotation * Matrix4x4.Invert(translation);
    }

    //   Check whether two directions are perpendicular within the tolerance
    //----------------------------------------------------------------------
    public static bool AreNearlyPerpendicular(Vector32 a, Vector32 b, double tolerance)
    {
        // The tolerance is compared in radians against π/2.
        return Math.Abs(ComputeArcDistance(a, b, 0.001) - Math.PI / 2.0) < tolerance;
    }

    //   Check whether two directions are parallel within the tolerance
    //----------------------------------------------------------------------
    public static bool AreNearlyParallel(Vector32 a, Vector32 b, double tolerance)
    {
        // The absolute value makes opposite directions count as parallel too. Zero-length inputs
        // divide by zero.
        return Math.Abs(Vector32.Dot(a, b) / (a.Length() * b.Length())) > 1.0 - tolerance;
    }
}
