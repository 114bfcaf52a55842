/*
 * Extension method that converts a site-restrictions API object into LayoutOptions by copying nine
 * limit and usage values one to one through setters. A null input maps to null instead of an empty
 * options object.
 */
using Autodesk.Revit.DB;

internal static partial class SiteRestrictionMapper
{
    public static LayoutOptions ToLimits(this BimApiClient.SiteRestrictions restrictions)
    {
        if (restrictions == null)
        {
            return null;
        }
        LayoutOptions options = new LayoutOptions();
        // No value is checked or adjusted during the copy.
        options.SetMaxBuildingPolygons(restrictions.MaxBuildingPolygons);
        options.SetUsedBuildingPolygons(restrictions.UsedBuildingPolygons);
        options.SetMaxDrawings(restrictions.MaxDrawings);
        options.SetUsedDrawings(restrictions.UsedDrawings);
        options.SetHasElements(restrictions.HasElements);
        options.SetSurroundings(restrictions.Surroundings);
        options.SetRooms(restrictions.Rooms);
        options.SetGridlines(restrictions.Gridlines);
        options.SetLevelsAllowed(restrictions.LevelsAllowed);
        return options;
    }
}
