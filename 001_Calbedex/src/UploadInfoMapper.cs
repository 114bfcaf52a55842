/*
 * Converts LocalUploadInfo to and from UploadInfo, and a null source gives null. UploadSlotGuid,
 * FileName and FileExternalId copy across directly. Geometry selection, bounding volume and
 * DbeData go through getter and setter methods on LocalUploadInfo.
 */
using AppModels;
internal static class UploadInfoMapper
{
    public static UploadInfo ToModelUploadInfo(this LocalUploadInfo a)
    {
        if (a == null)
            return null;
        UploadInfo result = new UploadInfo
        {
            UploadSlotGuid = a.UploadSlotGuid,
            FileName = a.FileName,
            FileExternalId = a.FileExternalId,
            GeometrySelection = a.GetGeometrySelection(),
            BoundingVolume = a.GetBoundingVolume(),
            DbeData = a.GetDbeData(),
        };
        return result;
    }
    public static LocalUploadInfo ToLocalUploadInfo(this UploadInfo a)
    {
        if (a == null)
            return null;
        LocalUploadInfo result = new LocalUploadInfo
        {
            UploadSlotGuid = a.UploadSlotGuid,
            FileName = a.FileName,
            FileExternalId = a.FileExternalId,
        };
        // These three values are set by method calls, so they come after the object initializer
        // rather than inside it.
        result.SetGeometrySelection(a.GeometrySelection);
        result.SetBoundingVolume(a.BoundingVolume);
        result.SetDbeData(a.DbeData);
        return result;
    }
}
