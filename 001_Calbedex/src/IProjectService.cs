/*
 * Contract for project operations: reading projects, buildings, models, files, sheets and clash
 * tests, creating imports, folders and revisions, starting and submitting commits, tracking export
 * status and upload quota, and disconnecting. Most methods take an integer project id; building,
 * model and package ids are nullable where a call can go without them.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using System;
using System.Collections.Generic;

internal interface IProjectService
{
    List<string> GetProjectFileNames(int projectId, ValueHolder2 filter);
    SyncItem GetProjectDetails(int projectId);
    SceneData GetBuildingDetails(int projectId, int? buildingId);
    List<Metadata2> GetBuildings(int projectId);
    DisplayOptions GetBuildingModel(int projectId, int? buildingModelId);
    List<ProjectBase> GetAllProjects();
    void RemoveProject(string projectKey);
    void CancelUpload(string uploadKey);
    void RecordUploadEvent(string message, int elementID, string uniqueID, ContentKind type, DateTime time, CaptureRequest action);
    Counter FindModelFile(int projectId, string fileName);
    List<Counter> GetModelFiles(int projectId);
    List<Metadata2> FindBuildings(int projectId, string name);
    List<ProjectSheetInfo> GetSheetInfos(int projectId, List<LevelUserEntry> levels);
    /// <summary>
    /// projectId follows program, files and name here rather than coming first.
    /// </summary>
    ProjectExportData CreateCadImport(CadProgram program, List<string> files, string name, int projectId, bool overwrite);
    IValueStore FindClashTest(int projectId, string name);
    List<IValueStore> FindClashTests(int projectId, string name);
    RosterBase SubmitCommit(int projectId, SearchCriteria criteria);
    RosterBase SubmitModelCommit(int projectId, ViewSize size);
    ModelSnapshot GetExportStatus(int projectId, string exportKey);
    List<IValueStore> GetClashTests(int projectId);
    ReportSettings CreateFolder(int projectId, string name, string parentKey, int position);
    UploadSelection GetUploadQuota(int projectId, int? packageId);
    /// <summary>
    /// Takes the levels, documents and keys first and projectId fourth, followed by the package,
    /// surroundings, IFC, mapping and package name options.
    /// </summary>
    RosterBase StartCommit(List<LevelUserEntry> levels, List<DocumentRecord> documents, List<string> keys, int projectId, int? packageId, bool surroundings, string surroundingsIfc, string sourceTranslationsIfc, string usedMapping, string packageName);
    PluginMetadataView CreateModelRevision(int projectId, int fileId, int? packageId, string name, string revision);
    void Disconnect();
}
