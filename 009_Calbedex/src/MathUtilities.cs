/*
 * Numeric helpers: random values from one shared Random, text measurement through an
 * IStreamReader, and length conversions. Conversions use 25.4 millimetres and 72 points per inch,
 * in float and double overloads. Compound conversions chain through inches, so each overload pair
 * gives the same ratios.
 */
using System;

internal static class MathUtilities
{
	private static readonly Random random = new Random();

	public static double NextRadianAngle()
	{
		// NextDouble is below 1, so the angle lies in [0, 2π).
		return NextDoubleInRange(0.0, Math.PI * 2.0);
	}

	public static double NextDoubleInRange(double min, double max)
	{
		double sample = random.NextDouble();
		// Scales a [0, 1) sample into [min, max). For example, a sample of 0.5 with min 2 and max
		// 6 gives 0.5 × 4 + 2 = 4.
		return sample * (max - min) + min;
	}

	public static double DegreesToRadians(double degrees)
	{
		return degrees * Math.PI / 180.0;
	}

	/// <summary>
	/// Maps each character to an index, reads that index's value and scales it by size, then sums
	/// the results. A null or empty string, or a null reader, gives 0.
	/// </summary>
	public static double MeasureTextWidth(IStreamReader reader, double size, string value)
	{
		if (string.IsNullOrEmpty(value) || reader == null)
		{
			return 0.0;
		}
		double num = 0.0;
		string text = value;
		for (int i = 0; i < text.Length; i++)
		{
			char character = text[i];
			uint index = reader.LookupCharIndex(character);
			num += (double)reader.ReadDoubleAt(index) * size;
		}
		return num;
	}

	public static double MeasureLineHeight(IStreamReader reader, double size, string value)
	{
		if (string.IsNullOrEmpty(value) || reader == null)
		{
			return 0.0;
		}
		// The text affects only the empty check. The height is the reader's single value times
		// size.
		return (double)reader.ReadDouble() * size;
	}

	public static float MillimetresToPoints(float value)
	{
		// 25.4 mm becomes 1 inch, then 72 points.
		return InchesToPoints(MillimetresToInches(value));
	}

	public static float MetresToPoints(float value)
	{
		// Multiplies by 1000 before converting, so 1 m gives about 2834.6457 points.
		return MillimetresToPoints(value * 1000f);
	}

	public static float MillimetresToInches(float value)
	{
		return value / 25.4f;
	}

	public static float PointsToMillimetres(float value)
	{
		return InchesToMillimetres(PointsToInches(value));
	}

	public static float ThousandthsToMillimetres(float value)
	{
		// Divides by 1000, then treats the result as points. For example, 72000 becomes 72 points,
		// which is 25.4 mm.
		return PointsToMillimetres(value / 1000f);
	}

	public static float PointsToInches(float value)
	{
		return value / 72f;
	}

	public static float InchesToMillimetres(float value)
	{
		return value * 25.4f;
	}

	public static float InchesToPoints(float value)
	{
		return value * 72f;
	}

	public static double MillimetresToPoints(double value)
	{
		return InchesToPoints(MillimetresToInches(value));
	}

	public static double MetresToPoints(double value)
	{
		return MillimetresToPoints(value * 1000.0);
	}

	public static double MillimetresToInches(double value)
	{
		return value / 25.4;
	}

	public static double PointsToMillimetres(double value)
	{
		return InchesToMillimetres(PointsToInches(value));
	}

	public static double ThousandthsToMillimetres(double value)
	{
		return PointsToMillimetres(value / 1000.0);
	}

	public static double PointsToInches(double value)
	{
		return value / 72.0;
	}

	public static double InchesToMillimetres(double value)
	{
		return value * 25.4;
	}

	public static double InchesToPoints(double value)
	{
		return value * 72.0;
	}

	public static Vector2 ToMetres(Vector2 value)
	{
		// 2834.6457 is the points-per-metre figure from MetresToPoints, so a component of
		// 2834.6457 becomes 1.
		return value / 2834.6457;
	}
}
