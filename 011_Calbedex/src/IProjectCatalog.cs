/*
 * Read access to a project's sheets, views, drawings, models, levels and data records, its root
 * path and names, plus helpers that compose a path from two parts, read properties and bytes for a
 * string key, find sheets by a list of names, sanitize a string, and label data items.
 */
using System.Collections.Generic;

internal interface IProjectCatalog
{
    List<aiw> GetSheets();

    List<oh> GetViews();

    List<aop> GetDrawings();

    List<auq> GetModels();

    List<cv> GetLevels();

    List<PluginDataRecord> GetDataRecords();

    string GetRootPath();

    List<string> GetNames();

    string ComposePath(string p0, string p1);

    Dictionary<string, string> GetProperties(string p0);

    byte[] ReadBytes(string p0);

    List<aiw> FindSheets(List<string> p0);

    string Sanitize(string p0);

    Dictionary<Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData, string> GetDataLabels();
}
