/// <summary>
/// Export kinds; only RoomExport is defined, at 1, leaving 0 unnamed.
/// </summary>
public enum ExportKind : int
{
    RoomExport = 1,
}
