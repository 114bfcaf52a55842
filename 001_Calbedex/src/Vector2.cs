/*
 * A mutable 2D vector with dot product, in-place normalization and a signed angle in degrees.
 */
using System;

sealed class Vector2
{
    public double X, Y;
    public Vector2(double x, double y)
    {
        X = x;
        Y = y;
    }
    public double Dot(Vector2 pnt) => X * pnt.X + Y * pnt.Y;
    private double Length() => Math.Sqrt(X * X + Y * Y);
    public void Normalize()
    {
        // A zero-length vector divides by zero here, giving NaN components.
        double val = Length();
        X /= val;
        Y /= val;
    }
    /// <summary>
    /// Atan2 of the cross product over the dot product gives a counterclockwise-positive angle in
    /// (-180, 180], so (1,0) to (0,1) gives 90.
    /// </summary>
    public static double AngleBetween(Vector2 pnt1, Vector2 pnt2) => Math.Atan2(pnt1.X * pnt2.Y - pnt2.X * pnt1.Y, pnt1.X * pnt2.X + pnt1.Y * pnt2.Y) * (180 / Math.PI);
}
