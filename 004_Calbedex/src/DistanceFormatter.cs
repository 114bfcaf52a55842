/*
 * Converts numeric lengths and areas into display strings in metric or imperial units. Imperial
 * lengths go through FormatFeetInches, which rounds to the nearest eighth of an inch and splits
 * that count into feet, inches and a suffix taken from FtCodes. The 5000 thresholds choose between
 * a smaller and a larger unit.
 */
using System;
using System.Globalization;

// I18N Whitelisted
internal sealed class DistanceFormatter
{
    // Link to conversion table: http://rapidtables.com/calc/area/sqm-to-sqft-calculator.htm

    private static readonly string[] FtCodes = { "", "A", "B", "C", "D", "E", "F", "G", "" };
    private static readonly double MetersPerFoot = 0.3048;
    /// <summary>
    /// About 39.37 inches per meter (12 / 0.3048); FormatFeetInches and MetersToInches both rely on
    /// it.
    /// </summary>
    private static readonly double InchesPerMeter = 12.0 / MetersPerFoot;

    // Convert a decimal value in units of meters to a string representing
    // feet, inches and eighths of an inch
    public static string FormatFeetInches(double dDecimalMeters)
    {
       // Works on the absolute value so the sign is printed once in front; 1 m gives round(8 ×
       // 39.37) = 315 eighths.
       var iDecimalEighths =
          (long) Math.Round(8.0 * InchesPerMeter * Math.Abs(dDecimalMeters));

       // 96 eighths make a foot, so 315 / 96 = 3 feet; then 315 / 8 = 39 inches, 39 % 12 = 3, and
       // 315 % 8 = 3 picks the FtCodes suffix at index 3.
       long iInteger = iDecimalEighths/96;

       long iEighth = (iDecimalEighths/8)%12;

       long iNinetySixth = iDecimalEighths%8;

       return string.Format("{0}{1}'{2}{3}",
          (dDecimalMeters >= 0) ? "" : "-",
          iInteger,
          iEighth,
          FtCodes[iNinetySixth]);
    }

    public static double MetersToMiles(double decimalMeters)
    {
        return decimalMeters / 1609.344;
    }

    public static string FormatDistance(bool isSizeTypeModel, double dObjectWidth, double dObjectHeight, string sNumberFormat)
    {
        string sizeString;
        if (isSizeTypeModel)
        {
            // Either dimension below 5000 keeps both in the smaller unit; both must reach 5000
            // before they are divided into the larger one.
            if (dObjectWidth < 5000 || dObjectHeight < 5000)
            {
                sizeString = $"{Math.Round(dObjectWidth).ToString(sNumberFormat)} x {Math.Round(dObjectHeight).ToString(sNumberFormat)} mm";
            }
            else
            {
                sizeString = $"{Math.Round(dObjectWidth/1000.0).ToString(sNumberFormat)} x {Math.Round(dObjectHeight/1000.0).ToString(sNumberFormat)} m";
            }
        }
        else
        {
            if (dObjectWidth < 5000 || dObjectHeight < 5000)
            {
                sizeString = FormatFeet(dObjectWidth) + " x " + FormatFeet(dObjectHeight);
            }
            else
            {
                sizeString = Math.Round(dObjectWidth / MetersPerFoot).ToString(sNumberFormat) + " x " +
                             Math.Round(dObjectHeight / MetersPerFoot).ToString(sNumberFormat) + " ft";
            }
        }

        return sizeString;
    }

    public static string FormatFeet(double dDecimalMeters)
    {
        return FormatFeetInches(dDecimalMeters);
    }

    // Convert a decimal value in units of meters to a string representing
    // square feet (https://www.mathsisfun.com/square-feet.html)
    public static string FormatSquareMeters(double dDecimalMeters, CultureInfo culture)
    {
        // One square foot is 0.3048² = 0.09290304 m², so 10 m² becomes 107.639 after rounding to
        // three decimals.
        double sqFt = Math.Round(dDecimalMeters / (MetersPerFoot * MetersPerFoot), 3);

        string sqFtString = string.Format("{0:0.0} sq ft", sqFt.ToString(culture));
        return sqFtString;
    }

    public static string FormatDistanceWithUnit(bool isInMetricFormat, double value, string sNumberFormat, bool isModelValue)
    {
        if (isInMetricFormat)
        {
            // The model-value flag only matters in metric: the value is scaled by 1000 before
            // rounding to millimeters, with no switch to meters.
            if (isModelValue)
            {
                return Math.Round(value * 1000.0).ToString(NumberDisplayFormat.IntegerGrouped) + " mm";
            }

            return value < 5000.0 
                ? Math.Round(value).ToString(sNumberFormat) + " mm"
                : Math.Round(value / 1000.0).ToString(sNumberFormat) + " m";
        }
        else
        {
            return value < 5000.0
                ? FormatFeetInches(value)
                : Math.Round(value / MetersPerFoot).ToString(sNumberFormat) + " ft";
        }
    }

    public static string FormatNullable(bool isInMetricFormat, double? value)
    {
        // A missing value prints nothing rather than a zero.
        if (!value.HasValue)
        {
            return string.Empty;
        }

        if (isInMetricFormat)
        {
            return ((double)value).ToString(NumberDisplayFormat.DecimalOne_Group) + " mm";
        }
        else
        {
            return FormatFeet((double)value);
        }
    }

    public static double MetersToInches(double value)
    {
        return value * InchesPerMeter;
    }
}
