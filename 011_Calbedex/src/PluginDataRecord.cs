/// <summary>
/// Plugin data item with flags for whether it is included and whether it is deleted.
/// </summary>
public sealed class PluginDataRecord : Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData
{
    public bool IsIncluded;
    public bool IsDeleted;
}
