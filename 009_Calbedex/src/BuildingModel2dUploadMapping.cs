internal static class BuildingModel2dUploadMapping {
    /// <summary>
    /// Maps element properties onto a 2D drawing upload record. A null input gives null, and each
    /// optional part (placement, the three vectors) becomes null when it is absent rather than
    /// failing.
    /// </summary>
    public static BimApiClient.BuildingModel2dUpload ToModel2dUpload(this ElementProperties properties) {
        if (properties == null) {
            return null;
        }
        BimApiClient.BuildingModel2dUpload upload = new BimApiClient.BuildingModel2dUpload();
        UploadRequest placement = properties.Placement;
        upload.UploadInfo = placement == null ? null : UploadInfoMapper.ToUploadInfo(placement);
        upload.Type = DrawingTypeMapper.ToDrawingType(properties.GetAnchor());
        upload.DrawingName = properties.GetCode();
        upload.DrawingNumber = properties.GetLabel();
        upload.DrawingExternalId = properties.GetDescription();
        upload.LevelExternalId = properties.GetCategory();
        upload.Discipline = properties.GetGroup();
        upload.SubDiscipline = properties.GetNotes();
        upload.Mapped = properties.IsActive();
        Vector32? vector = properties.GetMinimum();
        // The three optional vectors are converted only when present. A missing minimum, maximum
        // or target leaves Origin, UVec or VVec null in the upload.
        upload.Origin = vector.HasValue ? Vector3Extensions.ToUploadVec3(vector.GetValueOrDefault()) : null;
        vector = properties.GetMaximum();
        upload.UVec = vector.HasValue ? Vector3Extensions.ToUploadVec3(vector.GetValueOrDefault()) : null;
        vector = properties.GetTarget();
        upload.VVec = vector.HasValue ? Vector3Extensions.ToUploadVec3(vector.GetValueOrDefault()) : null;
        upload.OriginalElevation = properties.GetTolerance();
        upload.Scale = properties.GetOffset();
        return upload;
    }
}
