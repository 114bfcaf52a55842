/// <summary>
/// An EntityBase of ProjectUploadSettings that adds a settable SiteRightsID.
/// </summary>
sealed class SiteRightsState : EntityBase<ProjectUploadSettings>
{
	public long SiteRightsID { get; set; }
}
