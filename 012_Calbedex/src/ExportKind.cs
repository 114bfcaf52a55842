/// <summary>
/// Export types; the only member is 1, so default(ExportKind) has no name.
/// </summary>
public enum ExportKind
{
    RoomExport = 1
}
