/// <summary>
/// Typed reads of plugin configuration by PluginConfigKey as a string, bool, int or double. It also
/// lists version keys for a given CAD program as a read-only list.
/// </summary>
internal interface IPluginConfig {
    string GetConfigValue(Calbedex.Plugins.Core.Config.PluginConfigKey key);
    bool GetConfigBool(Calbedex.Plugins.Core.Config.PluginConfigKey key);
    int GetConfigInt(Calbedex.Plugins.Core.Config.PluginConfigKey key);
    double GetConfigDouble(Calbedex.Plugins.Core.Config.PluginConfigKey key);
    System.Collections.Generic.IReadOnlyList<PluginVersionKey> GetItemsForProgram(Calbedex.Plugins.Core.Client.Shared.Models.CadProgram program);
}
