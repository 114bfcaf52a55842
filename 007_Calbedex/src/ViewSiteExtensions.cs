/// <summary>
/// Maps a ViewSite to a SiteItem, giving null for null input and converting Applications only when
/// present.
/// </summary>
static class ViewSiteExtensions
{
	public static SiteItem ToSiteInfo(this ViewModels.ViewSite e) =>
			e is not { } site
			? (SiteItem)null
			: new SiteItem
			{
				uyf = site.ID,
				uyg = site.Name,
				uyh = site.Applications?.ConvertAll<ApplicationInfo>(ApplicationTypeMapper.ToApplicationKind),
				uyi = site.AdminSiteRightsID,
				uyj = site.ProxyUrl
			};
}
