/*
 * Helpers for validating ComponentModel2 items: labels are looked up in ErrorCatalog by item name,
 * placement is checked through IsPlaced, and names and elevations are compared against a list of
 * ProjectSheetInfo. ContainsName and IsFarFrom return the negation of their underlying checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class ItemSelectors : ValidatorBase<ComponentModel2>
{
    private List<string> GetNames(List<ProjectSheetInfo> sheets)
    {
        return sheets.Select(sheet => sheet.Name).ToList();
    }

    private bool HasElevationNear(List<ProjectSheetInfo> sheets, double value)
    {
        foreach (ProjectSheetInfo sheet in sheets)
        {
            double? elevation = sheet.Elevation;

            // Strict tolerance of 0.2: with value 10.0, an elevation of 10.15 matches (0.15), but
            // 10.2 does not (0.2 is not less than 0.2); a sheet with no elevation makes .Value
            // throw.
            if (Math.Abs(value - elevation.Value) < 0.2)
                return true;
        }

        // An empty sheet list gives false.
        return false;
    }

    private static string GetPrimaryLabel(ComponentModel2 item)
    {
        return ErrorCatalog.GetPrimaryLabel(item.Name).GetText();
    }

    private static bool IsActive(ComponentModel2 item)
    {
        return item.IsPlaced();
    }

    private static string GetSecondaryLabel(ComponentModel2 item)
    {
        return ErrorCatalog.GetSecondaryLabel(item.Name).GetText();
    }

    private static bool IsPaired(ComponentModel2 item)
    {
        // Same check as IsActive.
        return item.IsPlaced();
    }

    private static string GetTertiaryLabel(ComponentModel2 item)
    {
        return ErrorCatalog.GetTertiaryLabel(item.Name).GetText();
    }

    private bool ContainsName(List<ProjectSheetInfo> sheets, string name)
    {
        // True only when no sheet has exactly this name, using the default string equality of
        // List.Contains.
        return !GetNames(sheets).Contains(name);
    }

    private bool IsFarFrom(List<ProjectSheetInfo> sheets, double? elevation)
    {
        // True when no sheet lies within 0.2, including for an empty list; a null elevation throws
        // at .Value.
        return !HasElevationNear(sheets, elevation.Value);
    }
}
