/// <summary>
/// Mutable holder for an upload request and the polygon, room and gross polygon counts of a 3D upload.
/// </summary>
public sealed class SelectionState
{
    private UploadRequest uploadInfo;

    /// <summary>
    /// The counts are stored as given; no range check is made.
    /// </summary>
    private int polygonCount;

    private int roomCount;

    private int grossPolygonCount;

    public UploadRequest UploadInfo
    {
        get
        {
            return uploadInfo;
        }
        set
        {
            uploadInfo = value;
        }
    }

    public int GetPolygonCount()
    {
        return polygonCount;
    }

    public void SetPolygonCount(int value)
    {
        polygonCount = value;
    }

    public int GetRoomCount()
    {
        return roomCount;
    }

    public void SetRoomCount(int value)
    {
        roomCount = value;
    }

    public int GetGrossPolygonCount()
    {
        return grossPolygonCount;
    }

    public void SetGrossPolygonCount(int value)
    {
        grossPolygonCount = value;
    }
}
