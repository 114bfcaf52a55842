/// <summary>
/// Plugin data that adds lock and visibility flags to Plugin_AbstractData.
/// </summary>
public sealed class PluginStateData : Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData
{
    public bool IsLocked;
    public bool IsVisible;
}
