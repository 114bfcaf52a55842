/*
 * A mutable 2D point of doubles, built from copies, integer points or coordinates, optionally
 * scaled, and compared with a tolerance.
 */
using System;

internal struct Vector2D
{
    public double X;
    public double Y;

    public Vector2D(Vector2D other)
    {
        X = other.X;
        Y = other.Y;
    }

    public Vector2D(IntPoint other)
    {
        X = other.X;
        Y = other.Y;
    }

    /// <summary>
    /// Each coordinate is multiplied by the factor, so a factor of 2 turns (1, 3) into (2, 6).
    /// </summary>
    public Vector2D(Vector2D other, double factor)
    {
        X = other.X * factor;
        Y = other.Y * factor;
    }

    public Vector2D(IntPoint other, double factor)
    {
        X = other.X * factor;
        Y = other.Y * factor;
    }

    public Vector2D(long x, long y)
    {
        X = x;
        Y = y;
    }

    public Vector2D(double x, double y)
    {
        X = x;
        Y = y;
    }

    public string ToDisplayString(int precision)
    {
        // With precision 2, an X of 1.236 gives Round(123.6) = 124, which divided by 100 becomes
        // 1.24.
        return string.Format("({0}, {1})", (Math.Round(X * Math.Pow(10, precision)) / Math.Pow(10, precision)).ToString(),
                                           (Math.Round(Y * Math.Pow(10, precision)) / Math.Pow(10, precision)).ToString());
    }

    /// <summary>
    /// The points are equal when both differences are almost zero, as judged by
    /// Util_Math.IsAlmostZero.
    /// </summary>
    public static bool operator ==(Vector2D a, Vector2D b) => (Util_Math.IsAlmostZero(a.X - b.X) && Util_Math.IsAlmostZero(a.Y - b.Y));
    public static bool operator !=(Vector2D a, Vector2D b) => (!Util_Math.IsAlmostZero(a.X - b.X) || !Util_Math.IsAlmostZero(a.Y - b.Y));

    public override bool Equals(object? obj)
    {
        if (obj == null || !(obj is Vector2D))
            return false;
        Vector2D other = (Vector2D)obj;
        return this == other;
    }

    public void Negate()
    {
        X = -X;
        Y = -Y;
    }

    public override int GetHashCode()
    {
        // A constant hash keeps any two vectors that are equal within the tolerance in the same
        // bucket.
        return 0;
    }
}
