#pragma warning disable
#nullable disable

internal sealed class LocationImage {
    public System.Collections.Generic.List<FileEntry> Entries;
    public byte[] Data;
    public Calbedex.Plugins.Core.RPC.LocationImageTypeEnum ImageType;
    public string Name;
    public string Path;
}
