#pragma warning disable
#nullable disable

/// <summary>
/// The only member is 1, so the default value of 0 is not a defined kind.
/// </summary>
public enum RoomExportKind {
    RoomExport = 1,
}
