/*
 * Typed reads of plugin settings by key as string, bool, int or double, plus the version and flag
 * pairs held for a given CAD program, returned as a read-only list.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Config;

internal interface IConfigReader
{
    string GetString(PluginConfigKey key);

    bool GetBool(PluginConfigKey key);

    int GetInt(PluginConfigKey key);

    double GetDouble(PluginConfigKey key);

    IReadOnlyList<VersionFlagPair> GetProgramEntries(Calbedex.Plugins.Core.Client.Shared.Models.CadProgram program);
}
