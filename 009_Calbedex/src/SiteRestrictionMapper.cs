using Autodesk.Revit.DB;

/// <summary>
/// Maps the service's site restriction record onto layout options, one field per setter.
/// </summary>
internal static partial class SiteRestrictionMapper
{
    public static LayoutOptions ToLimits(this BimApiClient.SiteRestrictions restrictions)
    {
        // A null record gives null options rather than defaults, so callers must check before use.
        if (restrictions == null)
        {
            return null;
        }
        LayoutOptions options = new LayoutOptions();
        options.SetColumns(restrictions.MaxBuildingPolygons);
        options.SetRows(restrictions.UsedBuildingPolygons);
        options.SetSpacing(restrictions.MaxDrawings);
        options.SetPadding(restrictions.UsedDrawings);
        options.SetShowHeader(restrictions.HasElements);
        options.SetShowFooter(restrictions.Surroundings);
        options.SetAllowResize(restrictions.Rooms);
        options.SetAllowMove(restrictions.Gridlines);
        options.SetIsLocked(restrictions.LevelsAllowed);
        return options;
    }
}
