/// <summary>
/// Maps a BimApiClient.BuildingModel2dUpload to a SearchCriteria and back field by field, and null
/// input gives null output. Both directions use the same field pairings, so a round trip returns
/// each mapped value to its own field. Nested upload info, the drawing type and the vectors go
/// through their own converters.
/// </summary>
internal static class UploadMappingExtensions
{
    public static SearchCriteria ToUploadModel(this BimApiClient.BuildingModel2dUpload upload)
    {
        if (upload == null)
        {
            return null;
        }
        SearchCriteria criteria = new SearchCriteria();
        BimApiClient.UploadInfo uploadInfo = upload.UploadInfo;
        // Missing upload info stays null instead of being converted.
        criteria.Project = uploadInfo != null ? UploadInfoMapper.ToLocalUploadInfo(uploadInfo) : null;
        criteria.SetSite(DrawingTypeExtensions.ToDrawingKind(upload.Type));
        criteria.SetReference(upload.DrawingName);
        criteria.SetTitle(upload.DrawingNumber);
        criteria.SetCode(upload.DrawingExternalId);
        criteria.SetNotes(upload.LevelExternalId);
        criteria.Discipline = upload.Discipline;
        criteria.SubDiscipline = upload.SubDiscipline;
        criteria.SetIsFiltered(upload.Mapped);
        // Origin, UVec and VVec go into the FromDate, ToDate and ModifiedDate slots in that order;
        // a null vector becomes a null Vector3?.
        criteria.SetFromDate(upload.Origin != null ? Vector3Extensions.ToVector3(upload.Origin) : (Vector3?)null);
        criteria.SetToDate(upload.UVec != null ? Vector3Extensions.ToVector3(upload.UVec) : (Vector3?)null);
        criteria.SetModifiedDate(upload.VVec != null ? Vector3Extensions.ToVector3(upload.VVec) : (Vector3?)null);
        // OriginalElevation goes into MinArea and Scale into MaxArea, and ToUpload reads them back
        // from the same slots.
        criteria.SetMinArea(upload.OriginalElevation);
        criteria.SetMaxArea(upload.Scale);
        return criteria;
    }

    public static BimApiClient.BuildingModel2dUpload ToUpload(this SearchCriteria criteria)
    {
        if (criteria == null)
        {
            return null;
        }
        BimApiClient.BuildingModel2dUpload upload = new BimApiClient.BuildingModel2dUpload();
        LocalUploadInfo project = criteria.Project;
        upload.UploadInfo = project != null ? UploadInfoMapper.ToModelUploadInfo(project) : null;
        upload.Type = DrawingTypeExtensions.ToDocumentDrawingType(criteria.GetSite());
        upload.DrawingName = criteria.GetReference();
        upload.DrawingNumber = criteria.GetTitle();
        upload.DrawingExternalId = criteria.GetCode();
        upload.LevelExternalId = criteria.GetNotes();
        upload.Discipline = criteria.Discipline;
        upload.SubDiscipline = criteria.SubDiscipline;
        upload.Mapped = criteria.GetIsFiltered();
        // One nullable local is reused for all three vectors; each is converted only when it has a
        // value, and otherwise the upload field is set to null.
        Vector3? vector = criteria.GetFromDate();
        upload.Origin = vector.HasValue ? Vector3Extensions.ToUploadVec3(vector.GetValueOrDefault()) : null;
        vector = criteria.GetToDate();
        upload.UVec = vector.HasValue ? Vector3Extensions.ToUploadVec3(vector.GetValueOrDefault()) : null;
        vector = criteria.GetModifiedDate();
        upload.VVec = vector.HasValue ? Vector3Extensions.ToUploadVec3(vector.GetValueOrDefault()) : null;
        upload.OriginalElevation = criteria.GetMinArea();
        upload.Scale = criteria.GetMaxArea();
        return upload;
    }
}
