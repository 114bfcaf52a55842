#pragma warning disable
#nullable disable

internal sealed class FileEntry {
    public string Name;
    public string Path;
}
