// Stand-in for Revit's API: only the members that the add-in calls.
namespace Autodesk.Revit.DB
{
/// <summary>A document's units: the format options of each spec.</summary>
public class Units
{
    public Units(UnitSystem unitSystem)
    {
    }

    /// <summary>No spec has options of its own set, so each has the default ones.</summary>
    public FormatOptions GetFormatOptions(ForgeTypeId specTypeId) => new FormatOptions();
}
}
