/*
 * Project data contract keyed mostly by an integer project id. Folders, revisions, documents,
 * sheets, views, items and models can be queried. Paths, uploads, folders, export jobs and views
 * can be registered or created. Several ids are nullable, so callers may pass null for them.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

internal interface IProjectDataService
{
    List<string> GetFolderNames(int projectId, FolderKind kind);
    FolderInfo GetFolder(int folderId);
    RevisionData GetRevision(int projectId, int? revisionId);
    List<DocumentInfo> GetDocuments(int projectId);
    SiteRestrictionsView GetDocumentVersion(int projectId, int? versionId);
    List<ProjectInfo> GetAllProjects();
    void RegisterPath(string path);
    void RemoveByPath(string path);
    /// <summary>
    /// RegisterPath, RemoveByPath and this method all take a path string. This one also records the
    /// project, name, scan format, timestamp and bounds.
    /// </summary>
    void RegisterUpload(string path, int projectId, string name, ScanFormat format, DateTime timestamp, AabbAdapter bounds);
    ItemInfo FindItem(int projectId, string name);
    List<ItemInfo> ListItems(int projectId);
    List<DocumentInfo> FindDocuments(int projectId, string name);
    List<ExportFormat> GetLinkedRecords(int projectId, List<RecordReference> records);
    ExportJob CreateExportJob(CadProgram program, List<string> files, string name, int projectId, bool overwrite);
    SheetInfo FindSheet(int projectId, string name);
    /// <summary>
    /// Like FindSheet, this searches by name, but it returns a list instead of a single SheetInfo.
    /// </summary>
    List<SheetInfo> FindSheets(int projectId, string name);
    ViewInfo GetViewSettings(int projectId, ViewSettingsKey key);
    ViewInfo GetViewByFilter(int projectId, ViewFilter filter);
    RevisionDetails GetRevisionInfo(int projectId, string revision);
    List<SheetInfo> GetSheets(int projectId);
    FolderCreationResult CreateFolder(int projectId, string name, string path, int parentId);
    ModelInfo GetModelInfo(int projectId, int? modelId);
    /// <summary>
    /// The last four parameters are consecutive strings (title, description, category, owner), so
    /// named arguments help keep them from being swapped silently.
    /// </summary>
    ViewInfo CreateView(List<RecordReference> records, List<ViewOption> options, List<string> names, int projectId, int? viewId, bool isShared, string title, string description, string category, string owner);
    /// <summary>
    /// The project and model ids are required and the revision is optional. Unit and filter are
    /// plain strings, so the signature does not constrain their values.
    /// </summary>
    BuildingModelInfo GetMeasurements(int projectId, int modelId, int? revisionId, string unit, string filter);
    void Sync();
}
