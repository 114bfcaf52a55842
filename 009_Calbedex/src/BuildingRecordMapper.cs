/// <summary>
/// Builds an UploadRecord3 from the service's building model by copying each field through a
/// setter, one field at a time. The nested uncommitted model info and drawing info are converted by
/// their own extension helpers.
/// </summary>
internal static class BuildingRecordMapper
{
    /// <summary>
    /// A null service model maps to null; a null uncommitted model info stays null.
    /// </summary>
    public static UploadRecord3 ToBuildingRecord(this BimApiClient.ViewBuildingModel value)
    {
        if (value == null)
        {
            return null;
        }
        var record = new UploadRecord3();
        record.SetId(value.Id);
        record.SetModelExternalId(value.ModelExternalId);
        record.SetFileName(value.FileName);
        record.SetUploadDate(value.UploadDate);
        record.SetPackagePath(value.PackagePath);
        record.SetGeometrySelection(value.GeometrySelection);
        record.SetFileExternalId(value.FileExternalId);
        // The null check is needed because ModelInfoExtensions.ToRecordInfo is called directly,
        // not as a null-tolerant extension.
        record.SetUncommittedModelInfo(value.UncommittedModelInfo == null ? null : ModelInfoExtensions.ToRecordInfo(value.UncommittedModelInfo));
        record.SetBoundingVolume(value.BoundingVolume);
        record.SetBuildingId(value.BuildingId);
        record.SetDrawingInfo(DrawingInfoExtensions.ToDrawingMetadata(value.DrawingInfo));
        return record;
    }
}
