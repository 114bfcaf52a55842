using ViewModels;

/// <summary>
/// Copies site limits and quota usage from the view model into a RangeInfo.
/// </summary>
internal static class SiteRestrictionsMapper
{
	public static RangeInfo ToSiteLimits(this SiteRestrictions restrictions)
	{
		// A null input yields null instead of an empty limits object.
		if (restrictions == null)
		{
			return null;
		}
		RangeInfo limits = new RangeInfo();
		limits.SetColumns(restrictions.MaxBuildingPolygons);
		limits.SetRows(restrictions.UsedBuildingPolygons);
		limits.SetSpacing(restrictions.MaxDrawings);
		limits.SetPadding(restrictions.UsedDrawings);
		limits.SetShowHeader(restrictions.HasElements);
		limits.SetShowFooter(restrictions.Surroundings);
		limits.SetAllowResize(restrictions.Rooms);
		limits.SetAllowMove(restrictions.Gridlines);
		limits.SetIsLocked(restrictions.LevelsAllowed);
		return limits;
	}
}
