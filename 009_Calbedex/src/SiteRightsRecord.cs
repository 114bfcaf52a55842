/// <summary>
/// A record whose only own property is a site rights ID.
/// </summary>
internal sealed class SiteRightsRecord : EntityBase<ProjectUploadSettings>
{
    #region Properties
    public long SiteRightsID { get; set; }
    #endregion Properties
}//SiteRightsRecord
