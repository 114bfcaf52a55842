/*
 * Read-only view of project files, comments, upload sources, issues, markups, views, title,
 * settings and byte data.
 */
using Calbedex.Plugins.Core.Shared.Models;

internal interface IProjectData
{
    List<ProjectFile> GetFiles();
    List<ProjectComment> GetComments();
    List<UploadSource> GetUploadSources();
    List<ProjectIssue> GetIssues();
    List<ProjectMarkup> GetMarkups();
    List<ViewOptionsData> GetViews();
    string GetTitle();
    List<string> GetFileNames();
    /// <summary>
    /// The defaultValue argument lets the caller name the fallback for a setting lookup.
    /// </summary>
    string GetSetting(string key, string defaultValue);
    Dictionary<string, string> GetSettings(string key);
    byte[] GetBytes(string key);
    List<ProjectFile> FindFiles(List<string> names);
    string GetFilePath(string name);
    Dictionary<Plugin_AbstractData, string> GetDataMap();
}
