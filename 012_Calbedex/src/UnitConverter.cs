/*
 * Converts lengths between feet and meters for doubles, Revit XYZ points, 2D vectors and bounding
 * boxes. It formats points as text, parses space-separated meter triples back into feet, and
 * converts byte counts across 1024-based units. All formatting and parsing goes through the shared
 * NumberFormat, so that one field controls every text input and output here. Byte-to-larger-unit
 * conversions go through SafeDivide.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using Point3D = Autodesk.Revit.DB.XYZ;
using Line2D = BoundingBox;

internal static class UnitConverter
{
    /// <summary>
    /// Built with useUserOverride false, so the user's regional settings can't change its
    /// separators. The field is public and writable, so reassigning it changes every method below.
    /// </summary>
    public static NumberFormatInfo NumberFormat =
        new CultureInfo(ResourceStrings.oyp(1900375044), false).NumberFormat;

    public static readonly double BytesPerKilobyte = 1024;

    /// <summary>
    /// Static initializers run in text order, so this must stay after BytesPerKilobyte. If it were
    /// declared first, the base would still be 0 and this would be 0. As written it is 1048576.
    /// </summary>
    public static readonly double BytesPerMegabyte = Math.Pow(BytesPerKilobyte, 2);

    public static readonly double BytesPerGigabyte = Math.Pow(BytesPerKilobyte, 3);

    // --- Scale Convert Double ---
    public static double FeetToMeters(double dblValue)
    {
        const double feetToM = 0.3048;
        return feetToM * dblValue;
    }

    // --- Scale Convert Double ---
    public static double MetersToFeet(double dblValue)
    {
        return dblValue / 0.3048;
    }

    // --- Scale Convert XYZ ---
    public static Point3D FeetToMeters(Point3D pntValue)
    {
        return pntValue * 0.3048;
    }

    // --- Scale Convert XYZ ---
    public static Point3D MetersToFeet(Point3D pntValue)
    {
        // 3.280839895013123 is 1 / 0.3048, so this multiplies where the double overload divides.
        // Results from the two overloads may differ in the last bits.
        return pntValue * 3.280839895013123;
    }

    // --- Format System XY Point ---
    public static string FormatPoint2D(Vector2 pntValue)
    {
        return pntValue.X.ToString(ResourceStrings.oyp(1900350628), NumberFormat) + ResourceStrings.oyp(1900384769) +
               pntValue.Y.ToString(ResourceStrings.oyp(1900350628), NumberFormat);
    }

    // --- Format System XYZ Point ---
    public static string FormatPoint3D(Point3D pntValue)
    {
        return pntValue.X.ToString(ResourceStrings.oyp(1900350628), NumberFormat) + ResourceStrings.oyp(1900384769) +
               pntValue.Y.ToString(ResourceStrings.oyp(1900350628), NumberFormat) + ResourceStrings.oyp(1900384769) +
               pntValue.Z.ToString(ResourceStrings.oyp(1900350628), NumberFormat);
    }

    // --- String Parse To Point ---
    public static Point3D ParsePoint3D(string strValue)
    {
        // Splits on single spaces only. A doubled space yields an empty part that double.Parse
        // rejects, fewer than three parts throws IndexOutOfRangeException, and extra parts are
        // ignored. Example: "1 2 3" in meters becomes about (3.28, 6.56, 9.84) feet.
        var array = strValue.Split(' ');
        var pntValue = new Point3D(
            MetersToFeet(double.Parse(array[0], NumberFormat)),
            MetersToFeet(double.Parse(array[1], NumberFormat)),
            MetersToFeet(double.Parse(array[2], NumberFormat))
        );
        return pntValue;
    }

    // --- Format String XYZ Point From Feet To Meters ---
    public static string FormatMeters(Point3D pntValue)
    {
        // Converts first so the text is in meters, unlike FormatPoint3D, which prints the stored
        // values unchanged.
        pntValue = FeetToMeters(pntValue);
        return pntValue.X.ToString(ResourceStrings.oyp(1900375056), NumberFormat) + ResourceStrings.oyp(1900384769) +
               pntValue.Y.ToString(ResourceStrings.oyp(1900375056), NumberFormat) + ResourceStrings.oyp(1900384769) +
               pntValue.Z.ToString(ResourceStrings.oyp(1900375056), NumberFormat);
    }

    // --- Format String Double In Meters ---
    public static string FormatLength(double strValue)
    {
        // The parameter holds feet. With no format string, default double formatting applies, so
        // 10 feet prints as 3.048 using NumberFormat's decimal separator.
        return FeetToMeters(strValue).ToString(NumberFormat);
    }

    // --- Scale Convert UV ---
    public static Line2D FeetToMeters(Line2D uvValue)
    {
        // Only Min and Max are converted; any other members of the new value keep their defaults.
        var uvValue2 = new Line2D();
        uvValue2.Min = FeetToMeters(uvValue.Min);
        uvValue2.Max = FeetToMeters(uvValue.Max);
        return uvValue2;
    }

    // --- Scale Convert XYZ ---
    public static Vector2 FeetToMeters(Vector2 pntValue)
    {
        return pntValue * 0.3048;
    }

    // --- Scale Vector By Double Factor ---
    public static Point3D Scale(Point3D vctValue, double dblValue)
    {
        // Example: (1, 2, 3) scaled by 2 gives (2, 4, 6).
        return new Point3D(vctValue.X * dblValue, vctValue.Y * dblValue, vctValue.Z * dblValue);
    }

    // --- Clamp To Uper/Lower ---
    public static T Clamp<T>(this T valueIn, T lowerIn, T upperIn) where T : IComparable<T>
    {
        // If lowerIn exceeds upperIn, the lower check runs first and wins for values below it:
        // Clamp(5, 10, 0) returns 10.
        if (valueIn.CompareTo(lowerIn) < 0)
        {
            return lowerIn;
        }

        if (valueIn.CompareTo(upperIn) > 0)
        {
            return upperIn;
        }

        return valueIn;
    }

    // --- Dived By 0 Return 0 ---
    public static double SafeDivide(double avgValue, double sumValue)
    {
        // Only an exact zero is caught, so SafeDivide(5, 0) returns 0. A NaN divisor still divides
        // and returns NaN.
        if (sumValue != 0.0)
        {
            return avgValue / sumValue;
        }

        return 0.0;
    }

    // --- Convert Bytes To Kilobytes ---
    public static double BytesToKilobytes(long valueIn)
    {
        return SafeDivide(valueIn, BytesPerKilobyte);
    }

    // --- Convert Bytes To Megabytes ---
    public static double BytesToMegabytes(long valueIn)
    {
        // Example: 5242880 bytes divided by 1048576 gives 5.
        return SafeDivide(valueIn, BytesPerMegabyte);
    }

    // --- Convert Bytes To Gigabytes ---
    public static double BytesToGigabytes(long valueIn)
    {
        return SafeDivide(valueIn, BytesPerGigabyte);
    }

    // --- Convert Kilobytes To Bytes ---
    public static double KilobytesToBytes(double valueIn)
    {
        return valueIn * BytesPerKilobyte;
    }

    // --- Convert Megabytes To Bytes ---
    public static double MegabytesToBytes(double valueIn)
    {
        return valueIn * BytesPerMegabyte;
    }

    // --- Convert Gigabytes To Bytes ---
    public static double GigabytesToBytes(double valueIn)
    {
        // Example: 2 gives 2147483648. The result stays a double, so any conversion to an integer
        // type is left to the caller.
        return valueIn * BytesPerGigabyte;
    }

}
