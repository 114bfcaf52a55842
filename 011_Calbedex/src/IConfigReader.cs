using System.Collections.Generic;
using Calbedex.Plugins.Core.Config;

/// <summary>
/// Typed config reads keyed by PluginConfigKey, plus per-program entries.
/// </summary>
internal interface IConfigReader
{
    string GetString(PluginConfigKey p0);

    bool GetBool(PluginConfigKey p0);

    int GetInt(PluginConfigKey p0);

    double GetDouble(PluginConfigKey p0);

    IReadOnlyList<VersionFlagPair> GetProgramEntries(Calbedex.Plugins.Core.Client.Shared.Models.CadProgram p0);
}
