/// <summary>
/// Builds a BuildingModel2dUpload from a FileMetadata by reading back the slots that
/// DrawingUploadSession fills from a CAD item's options. Fields are paired by slot, not by name:
/// for example, the options title stored through SetGuid comes out here as DrawingNumber. Null
/// metadata gives null, and a null session gives null UploadInfo.
/// </summary>
internal static class BuildingModelMapper
{
    public static ViewModels.BuildingModel2dUpload ToUploadModel(this FileMetadata metadata)
    {
        if (metadata == null)
        {
            return null;
        }

        var upload = new ViewModels.BuildingModel2dUpload();
        upload.UploadInfo = metadata.Session == null ? null : UploadInfoMapper.ToUploadInfo(metadata.Session);
        upload.Type = DrawingTypeMapper.ToDrawingType(metadata.GetContext());
        upload.DrawingName = metadata.GetFileName();
        upload.DrawingNumber = metadata.GetGuid();
        upload.DrawingExternalId = metadata.GetDiscipline();
        upload.LevelExternalId = metadata.GetRevision();
        upload.Discipline = metadata.GetAuthor();
        upload.SubDiscipline = metadata.GetDescription();
        upload.Mapped = metadata.GetIsSynced();

        // The three vector slots are nullable, and each missing one leaves its upload vector null
        // rather than converting a default vector.
        Vector32? point = metadata.GetCreatedDate();
        upload.Origin = point.HasValue ? VectorMapper.ToUploadVec(point.GetValueOrDefault()) : null;

        point = metadata.GetUpdatedDate();
        upload.UVec = point.HasValue ? VectorMapper.ToUploadVec(point.GetValueOrDefault()) : null;

        point = metadata.GetApprovedDate();
        upload.VVec = point.HasValue ? VectorMapper.ToUploadVec(point.GetValueOrDefault()) : null;

        // The width and height slots carry the options' scale and dpi values into elevation and
        // scale.
        upload.OriginalElevation = metadata.GetWidth();
        upload.Scale = metadata.GetHeight();
        return upload;
    }
}
