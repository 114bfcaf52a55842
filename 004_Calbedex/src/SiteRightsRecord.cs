/// <summary>
/// Carries the site rights identifier alongside the entity data.
/// </summary>
internal sealed class SiteRightsRecord : EntityBase<SiteRightsData>
{
    public long SiteRightsID { get; set; }
}
