/// <summary>
/// Extension method that maps an UploadRequest to the API client's UploadInfo. Three properties are
/// copied directly and three come from getter methods, and a null request gives null.
/// </summary>
internal static class UploadInfoMapper
{
    public static BimApiClient.UploadInfo ToUploadInfo(this UploadRequest request)
    {
        if (request == null)
        {
            return null;
        }
        return new BimApiClient.UploadInfo
        {
            UploadSlotGuid = request.UploadSlotGuid,
            FileName = request.FileName,
            FileExternalId = request.FileExternalId,
            GeometrySelection = request.GetGeometrySelection(),
            BoundingVolume = request.GetBoundingVolume(),
            DbeData = request.GetDbeData()
        };
    }
}
