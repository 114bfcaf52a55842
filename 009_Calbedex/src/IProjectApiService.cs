using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Calbedex.Plugins.Core.Upload.RPC.Models;

public interface IProjectApiService
{
    List<string> GetDisciplineNames(long projectId, ValueBox filter);
    ItemListStore GetItemList(long projectId, string name);
    List<ExportOptions4> GetItemsForProject(long projectId);
    LayoutOptions GetBuildingInfo(long projectId, long? buildingId);
    List<UploadPayload> GetAccessibleProjects();
    void SetToken(string token);
    void UpdateUploadRecord(string fileId, long projectId, string name, CaptureType captureType, DateTime date, Statistics statistics);
    FileMeta GetFileVersion(long projectId, string fileId);
    List<FileMeta> GetFileVersions(long projectId);
    List<ExportOptions4> GetModelFilesByName(long projectId, string name);
    global::System.Collections.Generic.List<TaskRecord> GetMappedEntries(long projectId, global::System.Collections.Generic.List<Annotation> annotations);
    ElementGroups CreateUploadSession(string name, global::System.Collections.Generic.List<string> fileNames, string description, long projectId, bool overwrite);
    UploadRecord3 GetBuildingModel(long projectId, string modelId);
    List<UploadRecord3> GetBuildingModels(long projectId, string buildingId);
    ByteRange CreateFolder(long projectId, ElementProperties properties, string name);
    ByteRange CreateFolderFromSource(long projectId, SelectionState selection);
    List<RecordInfo2> GetFolderTree(long projectId);
    /// <summary>Takes one log line; FileLogger forwards its lines here when document logging is on.</summary>
    void Log(string message);
}
