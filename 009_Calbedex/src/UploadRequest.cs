/// <summary>
/// Plain holder for one upload's data: slot guid, file name and external id as properties, plus
/// geometry selection, bounding volume and DBE bytes behind get/set pairs. The setters store values
/// as given, with no checks.
/// </summary>
public sealed class UploadRequest
{
    private string geometrySelection;

    private string boundingVolume;

    private byte[] dbeData;

    public string UploadSlotGuid { get; set; }

    public string FileName { get; set; }

    public string FileExternalId { get; set; }

    public string GetGeometrySelection()
    {
        return geometrySelection;
    }

    public void SetGeometrySelection(string value)
    {
        geometrySelection = value;
    }

    public string GetBoundingVolume()
    {
        return boundingVolume;
    }

    public void SetBoundingVolume(string value)
    {
        boundingVolume = value;
    }

    /// <summary>
    /// Returns the stored array itself, so a caller's edits change the request's DBE data.
    /// </summary>
    public byte[] GetDbeData()
    {
        return dbeData;
    }

    public void SetDbeData(byte[] value)
    {
        dbeData = value;
    }
}
