/*
 * Reads typed configuration values by PluginConfigKey, and returns a read-only list of
 * CadProgramInfo entries for a given CAD program.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Config;

internal interface IPluginConfigReader
{
    string GetString(PluginConfigKey key);
    bool GetBool(PluginConfigKey key);
    int GetInt(PluginConfigKey key);
    double GetDouble(PluginConfigKey key);
    IReadOnlyList<CadProgramInfo> GetCadPrograms(CadProgram program);
}
