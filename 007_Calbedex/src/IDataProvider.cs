/// <summary>
/// Read-only source of sheets, 3D views, projects, base points, levels, empty items, the file name
/// and parameter names. Calls for a single view take a view ID string and return one parameter
/// value, all values as a name-to-value dictionary, an image as bytes, or the view type.
/// GetSelectedSheets narrows sheets to the IDs given, and GetAbstractDataMap maps abstract data
/// keys to strings.
/// </summary>
internal interface IDataProvider {
    System.Collections.Generic.List<ProjectDetails> GetSheets();
    System.Collections.Generic.List<PluginStatusData> GetThreeDViewInfos();
    System.Collections.Generic.List<CadModel2> GetProjects();
    System.Collections.Generic.List<PluginSettings3> GetBasePointInfos();
    System.Collections.Generic.List<LevelInfo2> GetLevels();
    System.Collections.Generic.List<RoomExportData> GetEmptyItems();
    string GetFileName();
    System.Collections.Generic.List<string> GetParameterNames();
    string GetViewParameterValue(string viewId, string parameterName);
    System.Collections.Generic.Dictionary<string, string> GetParameterValues(string viewId);
    byte[] GetViewImage(string viewId);
    System.Collections.Generic.List<ProjectDetails> GetSelectedSheets(System.Collections.Generic.List<string> sheetIds);
    string GetViewType(string viewId);
    System.Collections.Generic.Dictionary<Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData, string> GetAbstractDataMap();
}
