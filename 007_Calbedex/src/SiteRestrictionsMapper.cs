/*
 * Copies building-polygon and drawing limits, both maximum and used, plus the elements,
 * surroundings, rooms, gridlines and levels settings from SiteRestrictions into a new RangeInfo,
 * one setter per property. Null input gives null.
 */
using ViewModels;

internal static class SiteRestrictionsMapper
{
	public static RangeInfo ToSiteLimits(this SiteRestrictions restrictions)
	{
		if (restrictions == null)
		{
			return null;
		}
		RangeInfo limits = new RangeInfo();
		limits.SetMaxBuildingPolygons(restrictions.MaxBuildingPolygons);
		limits.SetUsedBuildingPolygons(restrictions.UsedBuildingPolygons);
		limits.SetMaxDrawings(restrictions.MaxDrawings);
		limits.SetUsedDrawings(restrictions.UsedDrawings);
		limits.SetHasElements(restrictions.HasElements);
		limits.SetSurroundings(restrictions.Surroundings);
		limits.SetRooms(restrictions.Rooms);
		limits.SetGridlines(restrictions.Gridlines);
		limits.SetLevelsAllowed(restrictions.LevelsAllowed);
		return limits;
	}
}
