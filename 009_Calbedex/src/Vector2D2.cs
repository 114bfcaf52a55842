/*
 * Mutable 2D vector with a dot product, in-place normalization and a signed angle in degrees
 * between two vectors.
 */
using System;

internal sealed class Vector2D2
{
    public double X;
    public double Y;

    public Vector2D2(double x, double y)
    {
        X = x;
        Y = y;
    }

    public double Dot(Vector2D2 v)
    {
        return (this.X * v.X) + (this.Y * v.Y);
    }

    private double Magnitude()
    {
        return Math.Sqrt((this.X * this.X) + (this.Y * this.Y));
    }

    public void Normalize()
    {
        // A zero vector has magnitude 0, so both components become NaN.
        double magn = this.Magnitude();

        this.X /= magn;
        this.Y /= magn;
    }

    public static double AngleBetween(Vector2D2 from, Vector2D2 to)
    {
        // atan2(cross, dot) gives a signed angle in (-180, 180]. From (1,0) to (0,1): cross 1, dot
        // 0, result 90; the reverse direction gives -90.
        return (Math.Atan2(from.X * to.Y - to.X * from.Y, from.X * to.X + from.Y * to.Y)) * (180.0 / Math.PI);
    }
}
