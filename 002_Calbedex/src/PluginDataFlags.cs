#pragma warning disable
#nullable disable

public sealed class PluginDataFlags : Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData {
    public bool IsReadOnly;
    public bool IsHidden;
}
