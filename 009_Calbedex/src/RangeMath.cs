/*
 * Limits a value to the closed range from min to max.
 */
using System;


internal static class RangeMath
{
    public static double Clamp(double val, double min, double max)
    {
        return Math.Max(min, Math.Min(max, val));
    }

}
