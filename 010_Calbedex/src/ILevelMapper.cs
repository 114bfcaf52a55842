/*
 * Pairs RevitLevel entries with platform levels, then writes a text report of those mappings, the
 * platform levels and named elevations into a StringBuilder.
 */
using System.Collections.Generic;
using System.Text;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface ILevelMapper
{
    List<PluginWeb_LevelMapping> MapLevels(List<RevitLevel> levels, List<PlatformLevel> platformLevels);
    StringBuilder BuildLevelReport(List<PluginWeb_LevelMapping> mappings, List<PlatformLevel> platformLevels, List<KeyValuePair<string, double>> elevations);
}
