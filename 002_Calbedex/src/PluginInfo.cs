#pragma warning disable
#nullable disable

public sealed class PluginInfo {
    public string Name;
    public string Path;
    public bool IsEnabled;
    public bool IsVisible;
    public bool IsLocked;
    public string Title;
    public string Description;
}
