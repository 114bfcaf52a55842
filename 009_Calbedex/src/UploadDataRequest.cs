using System.Collections.Generic;

/// <summary>
/// Request body for uploading files, tied to one project and one building base.
/// </summary>
internal sealed class UploadDataRequest : EntityBase<UploadSubmission>
{
    public long ProjectID { get; set; }

    public long BuildingBaseID { get; set; }

    public List<ExternalObjectInfo> UploadDataRequestFiles { get; set; }
}
