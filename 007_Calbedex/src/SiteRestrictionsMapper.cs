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
		limits.mty(restrictions.MaxBuildingPolygons);
		limits.mua(restrictions.UsedBuildingPolygons);
		limits.muc(restrictions.MaxDrawings);
		limits.mue(restrictions.UsedDrawings);
		limits.mug(restrictions.HasElements);
		limits.mui(restrictions.Surroundings);
		limits.muk(restrictions.Rooms);
		limits.mum(restrictions.Gridlines);
		limits.muo(restrictions.LevelsAllowed);
		return limits;
	}
}
