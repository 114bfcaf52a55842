#pragma warning disable
#nullable disable

internal sealed class ExportBundle {
    public System.Collections.Generic.List<FileEntry> Entries;
    public byte[] Payload;
    public string Name;
    public string Location;
}
