/*
 * Builds level mappings from levels and building matches, then feeds those mappings, the matches
 * and named elevations into a text report in a StringBuilder.
 */
using System.Collections.Generic;
using System.Text;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IMappingExporter
{
    List<PluginWeb_LevelMapping> BuildLevelMappings(List<BoxLevel> levels, List<BuildingMatch> matches);
    StringBuilder BuildReport(List<PluginWeb_LevelMapping> mappings, List<BuildingMatch> matches, List<KeyValuePair<string, double>> elevations);
}
