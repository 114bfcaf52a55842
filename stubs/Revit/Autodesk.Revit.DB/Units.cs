// Stand-in for Revit's API: only the members that the add-in calls.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
/// <summary>A document's units: the format options of each spec.</summary>
public class Units
{
    private readonly Dictionary<ForgeTypeId, FormatOptions> options = new Dictionary<ForgeTypeId, FormatOptions>();

    public Units(UnitSystem unitSystem)
    {
        UnitSystem = unitSystem;
    }

    public UnitSystem UnitSystem { get; }

    public FormatOptions GetFormatOptions(ForgeTypeId specTypeId) => options.TryGetValue(specTypeId, out FormatOptions value) ? value : new FormatOptions();

    public void SetFormatOptions(ForgeTypeId specTypeId, FormatOptions formatOptions)
    {
        options[specTypeId] = formatOptions;
    }
}
}
