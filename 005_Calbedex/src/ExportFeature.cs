/// <summary>
/// Names the single export feature, room export, numbered one, so the default value zero is
/// unnamed.
/// </summary>
public enum ExportFeature
{
    RoomExport = 1,
}
