internal static class BuildingRecordMapper
{
    /// <summary>
    /// A null service model maps to null; a null uncommitted info maps to a null status.
    /// </summary>
    public static UploadRecord3 ToBuildingRecord(this BimApiClient.ViewBuildingModel value)
    {
        if (value == null)
        {
            return null;
        }
        var record = new UploadRecord3();
        record.SetId(value.Id);
        record.SetCode(value.ModelExternalId);
        record.SetTitle(value.FileName);
        record.SetCreatedAt(value.UploadDate);
        record.SetDescription(value.PackagePath);
        record.SetReference(value.GeometrySelection);
        record.SetLocation(value.FileExternalId);
        record.SetStatus(value.UncommittedModelInfo == null ? null : ModelInfoExtensions.ToRecordInfo(value.UncommittedModelInfo));
        record.SetNotes(value.BoundingVolume);
        record.SetParentId(value.BuildingId);
        record.SetOwner(DrawingInfoExtensions.ToDrawingMetadata(value.DrawingInfo));
        return record;
    }
}
