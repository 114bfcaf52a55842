using UploadInfo = UploadApi.UploadInfo;

/// <summary>
/// Maps upload information between the upload model and <see cref="UploadRecord"/>.
/// </summary>
internal static class UploadInfoMapper
{
    /// <summary>
    /// Convert upload information to an <see cref="UploadRecord"/>.
    /// </summary>
    /// <param name="a">Upload information to convert.</param>
    /// <returns>The record, or null when <paramref name="a"/> is null.</returns>
    public static UploadRecord ToUploadRecord(this UploadInfo a)
    {
        if (a == null)
        {
            return null;
        }
        else
        {
            var b = new UploadRecord();
            // Identity fields are copied as they are; geometry, volume and data go through the
            // record's setters.
            b.UploadSlotGuid = a.UploadSlotGuid;
            b.FileName = a.FileName;
            b.FileExternalId = a.FileExternalId;
            b.SetGeometrySelection(a.GeometrySelection);
            b.SetBoundingVolume(a.BoundingVolume);
            b.SetDbeData(a.DbeData);

            return b;
        }
    }

    /// <summary>
    /// Convert an <see cref="UploadRecord"/> to upload information.
    /// </summary>
    /// <param name="a">Record to convert.</param>
    /// <returns>The upload information, or null when <paramref name="a"/> is null.</returns>
    public static UploadInfo ToUploadInfo(this UploadRecord a)
    {
        if (a == null)
        {
            return null;
        }
        else
        {
            // Each call builds new upload information, so later record changes do not reach it.
            var b = new UploadInfo();
            b.UploadSlotGuid = a.UploadSlotGuid;
            b.FileName = a.FileName;
            b.FileExternalId = a.FileExternalId;
            // The getters are the counterpart of the setters used when mapping the other way, so a
            // record round-trips.
            b.GeometrySelection = a.GetGeometrySelection();
            b.BoundingVolume = a.GetBoundingVolume();
            b.DbeData = a.GetDbeData();

            return b;
        }
    }
}
