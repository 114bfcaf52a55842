internal static class BuildingModel2dUploadMapping {
    /// <summary>
    /// Maps element properties onto a 2D drawing upload record. A null input gives null, and each
    /// optional part (upload info, the three vectors) becomes null when it is absent rather than
    /// failing.
    /// </summary>
    public static BimApiClient.BuildingModel2dUpload ToModel2dUpload(this ElementProperties properties) {
        if (properties == null) {
            return null;
        }
        BimApiClient.BuildingModel2dUpload upload = new BimApiClient.BuildingModel2dUpload();
        UploadRequest uploadInfo = properties.UploadInfo;
        upload.UploadInfo = uploadInfo == null ? null : UploadInfoMapper.ToUploadInfo(uploadInfo);
        upload.Type = DrawingTypeMapper.ToDrawingType(properties.GetDrawingType());
        upload.DrawingName = properties.GetDrawingName();
        upload.DrawingNumber = properties.GetDrawingNumber();
        upload.DrawingExternalId = properties.GetDrawingExternalId();
        upload.LevelExternalId = properties.GetLevelExternalId();
        upload.Discipline = properties.GetDiscipline();
        upload.SubDiscipline = properties.GetSubDiscipline();
        upload.Mapped = properties.IsMapped();
        Vector32? vector = properties.GetOrigin();
        // The three optional vectors are converted only when present. A missing origin, u vector
        // or v vector leaves Origin, UVec or VVec null in the upload.
        upload.Origin = vector.HasValue ? Vector3Extensions.ToUploadVec3(vector.GetValueOrDefault()) : null;
        vector = properties.GetUVec();
        upload.UVec = vector.HasValue ? Vector3Extensions.ToUploadVec3(vector.GetValueOrDefault()) : null;
        vector = properties.GetVVec();
        upload.VVec = vector.HasValue ? Vector3Extensions.ToUploadVec3(vector.GetValueOrDefault()) : null;
        upload.OriginalElevation = properties.GetOriginalElevation();
        upload.Scale = properties.GetScale();
        return upload;
    }
}
