/// <summary>
/// Converts a 3D building model upload between the upload API type and the internal type, in both
/// directions, as extension methods. A null source gives null. Otherwise a new object is built and
/// the nested upload info goes through UploadInfoMapper, with null staying null. The polygon, room
/// and gross polygon counts are copied through setter methods on the internal type going in and
/// getter methods coming out.
/// </summary>
internal static class BuildingModelMapping
{
    public static BuildingModel3dUpload? ToInternalModel(this UploadApi.BuildingModel3dUpload? source)
    {
        if (source is null)
            return null;

        var destination = new BuildingModel3dUpload();

        destination.UploadInfo = source.UploadInfo is { } uploadInfo
            ? UploadInfoMapper.ToUploadRecord(uploadInfo)
            : null;
        destination.SetPolygonCount(source.PolygonCount);
        destination.SetRoomCount(source.RoomCount);
        destination.SetGrossPolygonCount(source.GrossPolygonCount);

        return destination;
    }

    public static UploadApi.BuildingModel3dUpload? ToUploadModel(this BuildingModel3dUpload? source)
    {
        if (source == null)
            return null;

        var destination = new UploadApi.BuildingModel3dUpload();

        destination.UploadInfo = source.UploadInfo is { } uploadInfo
            ? UploadInfoMapper.ToUploadInfo(uploadInfo)
            : null;

        destination.PolygonCount = source.GetPolygonCount();
        destination.RoomCount = source.GetRoomCount();
        destination.GrossPolygonCount = source.GetGrossPolygonCount();

        return destination;
    }
}
