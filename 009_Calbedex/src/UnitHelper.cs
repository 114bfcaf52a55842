using System;

/// <summary>
/// Reads a unit's catalog name (UnitUtils.GetTypeCatalogStringForUnit) as the display unit of the
/// older unit API, whose names are the catalog names after "DUT_".
/// </summary>
internal static class UnitHelper
{
    internal enum DisplayUnitType
    {
        DUT_UNDEFINED,
        DUT_METERS,
        DUT_SQUARE_METERS,
        DUT_CUBIC_METERS
    }

    /// <summary>The display unit named by the catalog name; DUT_UNDEFINED for one it does not know.</summary>
    internal static DisplayUnitType ParseCatalogString(string catalogString)
    {
        return Enum.TryParse("DUT_" + catalogString, out DisplayUnitType unit) ? unit : DisplayUnitType.DUT_UNDEFINED;
    }
}
