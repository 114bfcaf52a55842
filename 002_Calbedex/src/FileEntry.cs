#pragma warning disable
#nullable disable

internal sealed partial class FileEntry {
    public string Name;
    public string Path;
}
