/// <summary>
/// Builds level mappings from linked items and levels. It then renders a report from those
/// mappings, the same levels, and named elevations given as string-double pairs, returned as a
/// StringBuilder that callers can keep appending to.
/// </summary>
internal interface ILevelMappingBuilder {
	System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_LevelMapping> BuildMappings(System.Collections.Generic.List<LinkedItem> linkedItems, System.Collections.Generic.List<TitleBlock> levels);
	System.Text.StringBuilder BuildReport(System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_LevelMapping> mappings, System.Collections.Generic.List<TitleBlock> levels, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, double>> elevations);
}
