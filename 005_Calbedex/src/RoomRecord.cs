/// <summary>
/// Room entry linking a name, path and category to its geometry and viewport metadata.
/// </summary>
internal sealed class RoomRecord
{
    public string Name;
    public string Path;
    public string Category;
    public RoomGeometry Geometry;
    public ViewportSettings Metadata;
}
