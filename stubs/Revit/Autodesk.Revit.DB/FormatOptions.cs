// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>How values of a unit are shown: the unit, the rounding and the digit grouping.</summary>
public class FormatOptions
{
    public FormatOptions()
    {
        UseDefault = true;
    }

    public FormatOptions(ForgeTypeId unitTypeId)
    {
    }

    public bool UseDefault { get; set; }

    public bool UseDigitGrouping { get; set; }

    public double Accuracy { get; set; } = 0.01;
}
}
