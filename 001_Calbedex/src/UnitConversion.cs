/*
 * Converts between millimetres, metres, inches and points with float and double overloads, where
 * every length conversion routes through inches, with 25.4 mm and 72 points per inch. It also
 * draws random values from one shared Random, converts degrees to radians, and measures text using
 * an IGeometryReader.
 */
using System;

/// <summary>
/// The UnitConversion class provides static methods for converting unit values between different systems/magnitudes.
/// </summary>
internal static class UnitConversion
{
    /// <summary>
    /// One instance shared by all callers, so successive calls draw from a single sequence instead
    /// of reseeding.
    /// </summary>
    private static readonly Random MathRandom = new Random();
    public static double NextAngle()
    {
        return NextInRange(0, Math.PI * 2);
    }

    /// <summary>
    /// NextDouble gives a value in [0, 1), so the result lies in [from, to): from 2, to 6 and a
    /// draw of 0.25 give 0.25 × 4 + 2 = 3.
    /// </summary>
    public static double NextInRange(double from, double to)
    {
        var random = MathRandom.NextDouble();
        var range = to - from;
        return (random * range) + from;
    }

    public static double ToRadians(double degrees)
    {
        // For example, 180 degrees gives π and 90 gives π/2.
        var radians = degrees * Math.PI / 180;
        return radians;
    }

    /// <summary>
    /// The width is the sum, over each character, of the X vertex the reader returns for that
    /// character's index, times scale; null or empty text, or a null reader, gives 0.
    /// </summary>
    public static double MeasureText(IGeometryReader reader, double scale, string text)
    {
        if (string.IsNullOrEmpty(text) || reader == null)
        {
            return 0;
        }

        var result = 0d;
        foreach (var c in text)
        {
            var index = reader.GetIndex(c);
            result += reader.GetVertexX(index) * scale;
        }

        return result;
    }

    /// <summary>
    /// Once the text is non-empty, the result is the reader's tolerance times scale and does not
    /// depend on the characters.
    /// </summary>
    public static double MeasureWidth(IGeometryReader reader, double scale, string text)
    {
        if (string.IsNullOrEmpty(text) || reader == null)
        {
            return 0;
        }

        return reader.GetTolerance() * scale;
    }

    public static float MillimetresToPoints(float a)
    {
        // 25.4 mm becomes 1 inch, which becomes 72 points.
        var convert = InchesToPoints(MillimetresToInches(a));
        return convert;
    }
    
    public static float MetresToPoints(float a)
    {
        // 1 m becomes 1000 mm, which is about 39.37 inches or about 2834.65 points.
        var convert = MillimetresToPoints(a * 1000F);
        return convert;
    }

    public static float MillimetresToInches(float a)
    {
        // The F suffix keeps the division in single precision, matching the float signature.
        var convert = a / 25.4F;
        return convert;
    }

    public static float PointsToMillimetres(float a)
    {
        var convert = InchesToMillimetres(PointsToInches(a));
        return convert;
    }

    public static float PointsToMetres(float a)
    {
        var convert = PointsToMillimetres(a / 1000F);
        return convert;
    }

    public static float PointsToInches(float a)
    {
        // 144 points becomes 2 inches.
        var convert = a / 72F;
        return convert;
    }

    public static float InchesToMillimetres(float a)
    {
        var convert = a * 25.4F;
        return convert;
    }

    public static float InchesToPoints(float a)
    {
        var convert = a * 72F;
        return convert;
    }

    /// <summary>
    /// The double overloads repeat the float chain in double precision, so results can differ in
    /// the last digits.
    /// </summary>
    public static double MillimetresToPoints(double a)
    {
        var convert = MillimetresToInches(a);
        return InchesToPoints(convert);
    }

    public static double MetresToPoints(double a)
    {
        return MillimetresToPoints(a * 1000D);
    }

    public static double MillimetresToInches(double a)
    {
        var convert = a / 25.4D;
        return convert;
    }

    public static double PointsToMillimetres(double a)
    {
        return InchesToMillimetres(PointsToInches(a));
    }

    public static double PointsToMetres(double a)
    {
        return PointsToMillimetres(a / 1000D);
    }

    public static double PointsToInches(double a)
    {
        var convert = a / 72D;
        return convert;
    }

    public static double InchesToMillimetres(double a)
    {
        var convert = a * 25.4D;
        return convert;
    }

    public static double InchesToPoints(double a)
    {
        var convert = a * 72D;
        return convert;
    }

    /// <summary>
    /// Converts PostScript points into metres
    /// </summary>
    /// <param name="a">Point in points</param>
    /// <returns>Point in metres</returns>
    public static Point2D PointsToMetres(Point2D a)
    {
        // 2834.6457 equals 72 points per inch divided by 0.0254 metres per inch, the number of
        // points in one metre; the division itself is done by Point2D's operator.
        return a / 2834.6457D;
    }

}
