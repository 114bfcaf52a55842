/*
 * Static helpers for converting feet to meters and back, for scalars, Vector2, Vector32 and
 * BoundingBox values. Other helpers format points as comma-separated text, parse space-separated
 * meter triples into feet, and convert byte counts to and from binary kilo-, mega- and gigabytes.
 * Every formatting and parsing method reads the shared, reassignable NumberFormat field, so
 * changing that field changes all of their output. Also provides a generic Clamp extension and a
 * division that returns zero when the divisor is zero.
 */
using System;
using System.Globalization;

internal static class UnitConversion2
{
	/// <summary>
	/// Passing false for useUserOverride keeps the machine's regional settings from altering the
	/// separators; en-CA uses "." as the decimal mark, so the commas used as field separators stay
	/// unambiguous.
	/// </summary>
	public static NumberFormatInfo NumberFormat = new CultureInfo("en-CA", false).NumberFormat;

	public static readonly double BytesPerKilobyte = 1024.0;

	public static readonly double BytesPerMegabyte = Math.Pow(1024.0, 2.0);

	public static readonly double BytesPerGigabyte = Math.Pow(1024.0, 3.0);

	public static double FeetToMeters(double feet)
	{
		return 0.3048 * feet;
	}

	public static double MetersToFeet(double meters)
	{
		return meters / 0.3048;
	}

	public static Vector32 FeetToMeters(Vector32 point)
	{
		return point * 0.3048;
	}

	public static Vector32 MetersToFeet(Vector32 point)
	{
		// This factor equals 1/0.3048, matching the scalar MetersToFeet up to rounding.
		return point * 3.2808398950131235;
	}

	public static string FormatXY(Vector2 point)
	{
		return point.X.ToString("G29", NumberFormat) + "," + point.Y.ToString("G29", NumberFormat);
	}

	public static string FormatXYZ(Vector32 point)
	{
		return point.X.ToString("G29", NumberFormat) + "," + point.Y.ToString("G29", NumberFormat) + "," + point.Z.ToString("G29", NumberFormat);
	}

	public static Vector32 ParsePoint(string text)
	{
		// Needs at least three single-space-separated values; extra values are ignored, and
		// doubled spaces produce empty entries that make Parse throw. Inputs are read as meters,
		// so "1 0 0" gives an X of about 3.28084 feet.
		string[] array = text.Split(' ');
		double x = MetersToFeet(double.Parse(array[0], NumberFormat));
		double y = MetersToFeet(double.Parse(array[1], NumberFormat));
		double z = MetersToFeet(double.Parse(array[2], NumberFormat));
		return new Vector32(x, y, z);
	}

	public static string FormatXYZMeters(Vector32 point)
	{
		point = FeetToMeters(point);
		// G17 writes enough digits for a double to parse back to the same value.
		return point.X.ToString("G17", NumberFormat) + "," + point.Y.ToString("G17", NumberFormat) + "," + point.Z.ToString("G17", NumberFormat);
	}

	public static string FormatMeters(double feet)
	{
		return FeetToMeters(feet).ToString(NumberFormat);
	}

	public static BoundingBox FeetToMeters(BoundingBox box)
	{
		BoundingBox result = new BoundingBox();
		result.Min = FeetToMeters(box.Min);
		result.Max = FeetToMeters(box.Max);
		return result;
	}

	public static Vector2 FeetToMeters(Vector2 point)
	{
		return point * 0.3048;
	}

	public static Vector32 ScalePoint(Vector32 point, double factor)
	{
		return new Vector32(point.X * factor, point.Y * factor, point.Z * factor);
	}

	public static T Clamp<T>(this T value, T min, T max) where T : IComparable<T>
	{
		// If min is greater than max, a value below min still returns min because that check runs
		// first.
		if (value.CompareTo(min) < 0)
		{
			return min;
		}
		if (value.CompareTo(max) > 0)
		{
			return max;
		}
		return value;
	}

	public static double SafeDivide(double numerator, double denominator)
	{
		if (denominator != 0.0)
		{
			return numerator / denominator;
		}
		// A zero divisor yields 0 instead of infinity or NaN.
		return 0.0;
	}

	public static double ToKilobytes(long bytes)
	{
		// For example, 1536 bytes gives 1.5; the divisor constants are nonzero, so the zero guard
		// never applies here.
		return SafeDivide(bytes, BytesPerKilobyte);
	}

	public static double ToMegabytes(long bytes)
	{
		return SafeDivide(bytes, BytesPerMegabyte);
	}

	public static double ToGigabytes(long bytes)
	{
		return SafeDivide(bytes, BytesPerGigabyte);
	}

	public static double KilobytesToBytes(double kilobytes)
	{
		return kilobytes * BytesPerKilobyte;
	}

	public static double MegabytesToBytes(double megabytes)
	{
		return megabytes * BytesPerMegabyte;
	}

	public static double GigabytesToBytes(double gigabytes)
	{
		return gigabytes * BytesPerGigabyte;
	}
}
