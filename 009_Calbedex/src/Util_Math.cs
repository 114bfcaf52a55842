using System;

/// <summary>
/// Tolerance checks of the clipping code.
/// </summary>
internal static class Util_Math
{
    private const double Tolerance = 1E-12;

    public static bool IsAlmostZero(double value)
    {
        return Math.Abs(value) <= Tolerance;
    }
}
