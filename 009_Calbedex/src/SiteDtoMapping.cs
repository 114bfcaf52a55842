/// <summary>
/// Copies a ViewSite into a new UploadPayload, returning null for null input; each application is
/// converted through ApplicationTypeMapper.ToCode, and Parts stays null when Applications is null.
/// </summary>
internal static class SiteDtoMapping
{
    public static UploadPayload ToSiteDto(this BimApiClient.ViewSite site)
    {
        if (site == null)
        {
            return null;
        }

        UploadPayload payload = new UploadPayload();
        payload.FileSize = site.ID;
        payload.FileName = site.Name;
        payload.Parts = site.Applications?.ConvertAll<ApplicationCode>(ApplicationTypeMapper.ToCode);
        payload.Timestamp = site.AdminSiteRightsID;
        payload.Checksum = site.ProxyUrl;
        return payload;
    }
}
