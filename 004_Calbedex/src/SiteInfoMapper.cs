using SiteService;

/// <summary>
/// Extension methods that map service sites to site information.
/// </summary>
static class SiteInfoMapper
{
    public static SiteInfo ToSiteInfo(this ViewSite value)
    {
        // A null site maps to a null result, not an empty SiteInfo.
        if (value is null)
            return null;
        SiteInfo info = new SiteInfo();
        info.RevitId = value.ID;
        info.Name = value.Name;

        // Applications stays null when the service sends none, rather than becoming an empty list.
        info.Applications = value.Applications?.ConvertAll(x => ApplicationConverter.ToApplicationInfo(x));
        info.AdminSiteRightsId = value.AdminSiteRightsID;
        info.ProxyUrl = value.ProxyUrl;

        return info;
    }
}
