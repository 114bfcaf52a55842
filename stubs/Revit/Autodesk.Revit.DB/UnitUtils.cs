// Stand-in for Revit's API: only the members that the add-in calls.
using System;

namespace Autodesk.Revit.DB
{
public static class UnitUtils
{
    /// <summary>The unit's catalog name: "autodesk.unit.unit:squareMeters-1.0.1" is SQUARE_METERS.</summary>
    public static string GetTypeCatalogStringForUnit(ForgeTypeId unitTypeId)
    {
        string name = unitTypeId.TypeId.Substring(unitTypeId.TypeId.IndexOf(':') + 1);
        name = name.Substring(0, name.IndexOf('-'));
        return System.Text.RegularExpressions.Regex.Replace(name, "([a-z])([A-Z])", "$1_$2").ToUpperInvariant();
    }

    public static bool IsUnit(ForgeTypeId typeId) => typeId != null && typeId.TypeId.StartsWith("autodesk.unit.unit:", StringComparison.Ordinal);
}
}
