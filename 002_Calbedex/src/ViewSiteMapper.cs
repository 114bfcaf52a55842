/// <summary>
/// Extension methods convert between ViewSiteRecord and two view-site types, sw.ViewSite and the
/// CadModelClient ViewSite, in both directions. Each copies the same five members and returns null
/// for null input. The Applications list is converted element by element through the matching
/// ApplicationTypeMapper method and stays null when the source list is null.
/// </summary>
internal static class ViewSiteMapper
{
    public static ViewSiteRecord ToRecord(this sw.ViewSite viewSite)
    {
        if (viewSite == null) return null;

        return new ViewSiteRecord
        {
            Id = viewSite.ID,
            Name = viewSite.Name,
            Applications = viewSite.Applications?.ConvertAll(ApplicationTypeMapper.ToApplicationType),
            AdminSiteRightsId = viewSite.AdminSiteRightsID,
            ProxyUrl = viewSite.ProxyUrl
        };
    }

    /// <summary>
    /// Same mapping for the CadModelClient type, using its own application-type converter.
    /// </summary>
    public static ViewSiteRecord ToRecord(this App.Cad.Api.CadModelClient.ViewSite viewSite)
    {
        if (viewSite == null) return null;

        return new ViewSiteRecord
        {
            Id = viewSite.ID,
            Name = viewSite.Name,
            Applications = viewSite.Applications?.ConvertAll(ApplicationTypeMapper.ToApplicationTypeFromViewSite),
            AdminSiteRightsId = viewSite.AdminSiteRightsID,
            ProxyUrl = viewSite.ProxyUrl
        };
    }

    /// <summary>
    /// Builds the CadModelClient form from a record; ToViewSite below builds the sw form the same
    /// way.
    /// </summary>
    public static App.Cad.Api.CadModelClient.ViewSite ToLocalViewSite(this ViewSiteRecord record)
    {
        if (record == null) return null;

        return new App.Cad.Api.CadModelClient.ViewSite
        {
            ID = record.Id,
            Name = record.Name,
            Applications = record.Applications?.ConvertAll(ApplicationTypeMapper.ToViewSiteType),
            AdminSiteRightsID = record.AdminSiteRightsId,
            ProxyUrl = record.ProxyUrl
        };
    }

    public static sw.ViewSite ToViewSite(this ViewSiteRecord record)
    {
        if (record == null) return null;

        return new sw.ViewSite
        {
            ID = record.Id,
            Name = record.Name,
            Applications = record.Applications?.ConvertAll(ApplicationTypeMapper.ToSwApplicationType),
            AdminSiteRightsID = record.AdminSiteRightsId,
            ProxyUrl = record.ProxyUrl
        };
    }
}
