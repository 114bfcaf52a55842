/*
 * Turns metre-based lengths and areas into display strings in metric or imperial units, switching
 * to a larger unit once values reach 5000. Imperial lengths below that threshold go through
 * FormatFeetAndInches, which rounds to the nearest eighth of an inch. Larger imperial values are
 * converted to miles through KilometersToMiles.
 */
using System;
using System.Globalization;

/// <summary>
/// Formats lengths and areas in metric or imperial units
/// </summary>
internal sealed class ImperialFormatter
{
    /// <summary>
    /// Indexed by the remaining eighths of an inch, 0 to 7; index 0 is empty, so whole inches get
    /// no fraction text.
    /// </summary>
    private static readonly string[] EighthFractions = new string[]
    {
        string.Empty,
        StringResolver.Resolve(539554079),
        StringResolver.Resolve(539554070),
        StringResolver.Resolve(539554062),
        StringResolver.Resolve(539554053),
        StringResolver.Resolve(539554173),
        StringResolver.Resolve(539554164),
        StringResolver.Resolve(539554156),
        string.Empty
    };

    private static readonly double MetersPerFoot = 0.3048;
    private static readonly double InchesPerMeter = 12d / MetersPerFoot;

    public static string FormatFeetAndInches(double meters)
    {
        // Working in whole eighths keeps the parts consistent. For example, 1 m gives round(8 ×
        // 39.37) = 315 eighths, so 315 / 96 = 3 feet, 315 / 8 % 12 = 3 inches and 315 % 8 = 3
        // eighths.
        long totalEighths = (long)Math.Round(8d * InchesPerMeter * Math.Abs(meters));
        long feet = totalEighths / 96L;
        long inches = totalEighths / 8L % 12L;
        long eighths = totalEighths % 8L;
        // The magnitude is formatted from the absolute value, so the sign comes only from this
        // prefix.
        string sign = meters > 0d ? string.Empty : StringResolver.Resolve(539580607);
        return string.Format(StringResolver.Resolve(539554147), sign, feet, inches, EighthFractions[eighths]);
    }

    public static double KilometersToMiles(double value)
    {
        return value / 1.6093440055847168;
    }

    public static string FormatLength(bool metric, double from, double to, string format)
    {
        if (metric)
        {
            // If either end is below 5000, both ends stay in the small unit, so 1200 to 8000 keeps
            // the small unit on both sides; the unit suffix appears once, after the second value.
            if (from < 5000d || to < 5000d)
            {
                return Math.Round(from).ToString(format) + StringResolver.Resolve(539609530) +
                       Math.Round(to).ToString(format) + StringResolver.Resolve(539554125);
            }

            return Math.Round(from / 1000d).ToString(format) + StringResolver.Resolve(539609530) +
                   Math.Round(to / 1000d).ToString(format) + StringResolver.Resolve(539554116);
        }

        if (from < 5000d || to < 5000d)
        {
            return FormatImperialLength(from) + StringResolver.Resolve(539609530) + FormatImperialLength(to);
        }

        return Math.Round(KilometersToMiles(from / 1000d)).ToString(format) + StringResolver.Resolve(539609530) +
               Math.Round(KilometersToMiles(to / 1000d)).ToString(format) + StringResolver.Resolve(539553978);
    }

    public static string FormatImperialLength(double meters)
    {
        return FormatFeetAndInches(meters);
    }

    public static string FormatArea(double squareMeters, CultureInfo culture)
    {
        // Dividing by 0.3048² converts square metres to square feet; for example, 10 gives 107.639
        // after rounding to three decimals.
        double squareFeet = Math.Round(squareMeters / (MetersPerFoot * MetersPerFoot), 3);
        return string.Format(StringResolver.Resolve(539553968), squareFeet.ToString(culture));
    }

    public static string FormatMetricOrImperial(bool metric, double value, string format, bool small)
    {
        if (metric)
        {
            // The small flag applies only in metric mode and scales the value by 1000 before
            // rounding.
            if (small)
            {
                return Math.Round(value * 1000d).ToString(StringResolver.Resolve(539553954)) + StringResolver.Resolve(539553945);
            }

            if (value < 5000d)
            {
                return Math.Round(value).ToString(format) + StringResolver.Resolve(539554125);
            }

            return Math.Round(value / 1000d).ToString(format) + StringResolver.Resolve(539554116);
        }

        if (value < 5000d)
        {
            return FormatFeetAndInches(value);
        }

        return Math.Round(KilometersToMiles(value / 1000d)).ToString(format) + StringResolver.Resolve(539553978);
    }

    public static string FormatOptionalLength(bool metric, double? value)
    {
        // A missing value yields an empty string rather than a zero length.
        if (value.HasValue)
        {
            if (metric)
            {
                return value.Value.ToString(StringResolver.Resolve(539553935)) + StringResolver.Resolve(539554125);
            }

            return FormatImperialLength(value.Value);
        }

        return string.Empty;
    }

    public static double MetersToInches(double meters)
    {
        return meters * InchesPerMeter;
    }
}
