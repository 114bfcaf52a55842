// Stand-in for Revit's API: only the members that the add-in calls.
using System;
using System.Globalization;

namespace Autodesk.Revit.DB
{
public static class UnitFormatUtils
{
    /// <summary>The value rounded to the accuracy of the given format options, in invariant culture.</summary>
    public static string Format(Units units, ForgeTypeId specTypeId, double value, bool forEditing, FormatValueOptions options)
    {
        FormatOptions format = options?.GetFormatOptions() ?? units.GetFormatOptions(specTypeId);
        double rounded = format.Accuracy > 0 ? Math.Round(value / format.Accuracy) * format.Accuracy : value;
        string number = rounded.ToString(format.UseDigitGrouping ? "#,0.########" : "0.########", CultureInfo.InvariantCulture);
        return number;
    }
}
}
