// Stand-in for Revit's API: only the members that the add-in calls.
using System;

namespace Autodesk.Revit.DB
{
public static class UnitUtils
{
    public static bool IsUnit(ForgeTypeId typeId) => typeId != null && typeId.TypeId.StartsWith("autodesk.unit.unit:", StringComparison.Ordinal);
}
}
