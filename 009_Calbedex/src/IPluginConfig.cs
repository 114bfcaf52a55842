using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PluginConfigKey = Calbedex.Plugins.Core.Config.PluginConfigKey;

/// <summary>
/// Typed accessors over the same keys; each getter reads the key as the requested type.
/// </summary>
internal interface IPluginConfig
{
    string GetString(PluginConfigKey key);
    bool GetBool(PluginConfigKey key);
    int GetInt(PluginConfigKey key);
    double GetDouble(PluginConfigKey key);
    IReadOnlyList<VersionFlagPair> GetEntries(BimSoftware software);
}
