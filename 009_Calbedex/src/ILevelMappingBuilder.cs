using System.Collections.Generic;
using System.Text;
using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// Maps the model's levels to the building's levels, and reports the levels that stay unmapped
/// (LevelMappingHelper).
/// </summary>
internal interface ILevelMappingBuilder
{
    List<PluginWeb_LevelMapping> BuildLevelMappings(List<CopiedRecord> revitLevels, List<TaskRecord> calbedexLevels);
    StringBuilder BuildUnmappedLevelReport(List<PluginWeb_LevelMapping> levelMappings, List<TaskRecord> calbedexLevels, List<KeyValuePair<string, double>> createAllBuildingLevels);
}
