using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

[System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IDataApiClient
{
    ApiItem GetItem(string id);

    Task<ApiItem> GetItemAsync(string id, CancellationToken cancellationToken);
}

internal interface IModelConverter
{
    DocumentList ConvertToDocument(DocumentDto source);

    RevisionList ConvertToRevision(RevisionDto source);

    RecordInfo ConvertToRecord(RecordDto source);

    StatusInfo ConvertToResult(StatusDto source);

    FileResponseBatch ConvertToSummary(SummaryDto source);

    KeyInfo ConvertToKey(KeyDto source);

    DownloadableFile ConvertToLink(LinkDto source);
}

internal interface IRecordService
{
    OperationResult<DocumentList> GetDocuments();

    OperationResult<RevisionList> GetRevisions();

    OperationResult<string> GetNames(ModelKey key);

    OperationResult<List<CategoryInfo>> GetCategories();

    OperationResult<DownloadableFile> GetDownloads(ModelKey key);

    UploadTicket CreateUpload(ModelKey key, string fileName, long size, string checkSum, string contentType, string comment);

    OperationResult<StatusInfo> GetStatus(ModelKey key, string fileId, long revision);
}

internal interface IProjectDataQueries
{
    List<SourceFileInfo> GetFileItems();

    List<UserRole> GetUserRoles();

    List<GroupMember> GetGroupMembers();

    List<BasepointEntry> GetTaskItems();

    List<TagItem> GetTags();

    List<PluginOptions> GetComments();

    string GetCurrentUserName();

    List<string> GetFileNames();

    string BuildUrl(string baseUrl, string path);

    Dictionary<string, string> GetPropertyMap(string fileId);

    byte[] GetFileBytes(string fileId);

    List<SourceFileInfo> GetFileItemsByIds(List<string> ids);

    string GetDisplayName(string fileId);

    Dictionary<Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData, string> GetDataLabels();
}

internal interface IServiceClientFactory
{
    IRecordsApiClient GetAuthClient(AuthType authType);

    IAlertApiClient GetTokenStore(AuthType authType);

    ICatalogApiClient GetConfig(AuthType authType);

    ISnapshotApiClient GetSnapshotClient(AuthType authType);

    IDataApiClient GetApiClient(AuthType authType);
}

public interface IFileServiceGateway
{
    OperationResult<string> GetSearchResults(ModelKey key);

    OperationResult<string> GetSuggestions(string text);

    OperationResult<List<LinkedFileData>> GetLinkedFiles();

    OperationResult<List<LinkedFolderData>> GetLinkedFolders();

    ModelInfo GetRelatedItem(ModelKey key);

    ModelInfo GetRevisionItem(IIdentifiedEntity entity);

    ModelKey CreateKey(string fileId, long projectId);
}

internal interface IFileUploader
{
    void UploadBytes(byte[] data, string url, string fileName, string contentType);

    void UploadChunk(byte[] data, string url, string fileName, long offset, long totalSize, string contentType);
}

public interface IProjectService
{
    List<IPropertyEntry> GetPropertyEntries();

    IPropertyEntry GetPropertyEntry(BuildingModelId id);

    List<LabelInfo> GetLabels();

    List<LayerInfo> GetLayers(long projectId);

    ISyncOptions GetSettings(long projectId);

    CatalogInfo GetCatalog();

    IPropertyEntry GetDefaultEntry();

    PermissionSet GetPermissions();

    BuildingModelId CreateEntryId(BuildingModelId parentId, string name);

    void DeleteEntry(BuildingModelId id);

    FilteredItemSet GetFilteredItems(long projectId, List<ItemFilter> filters);

    ItemBatch GetBatch(long projectId, List<BatchRequestItem> items);

    void SaveEntry(BuildingModelId id, EntryData data, List<EntryValue> values, long projectId);

    ChildItemSet GetChildren(BuildingModelId id, List<ChildFilter> filters);

    ChildItemLookup GetChildrenByIds(BuildingModelId id, List<long> ids);
}

public interface IProjectDataGateway
{
    List<string> GetFileNames(long projectId, ValueHolder filter);

    RecordMatch FindRecord(long projectId, string name);

    List<ProjectItem> GetItemsByProject(long projectId);

    ModelSettings GetPage(long projectId, long? pageId);

    List<ProjectSummary> GetAllProjects();

    void DeleteProject(string projectId);

    void CreateProject(string name, long projectId, string path, CaptureKind kind, DateTime capturedAt, CaptureOptions options);

    DocumentRevision GetDocumentRevision(long projectId, string documentId);

    List<DocumentRevision> GetDocumentRevisions(long projectId);

    List<ProjectItem> FindItems(long projectId, string text);

    List<HistoryEntry> GetHistory(long projectId, List<HistoryQuery> queries);

    QueryResult ExecuteQuery(string query, List<string> fields, string filter, long projectId, bool includeDeleted);

    ProjectPropertyInfo GetProperty(long projectId, string name);

    List<ProjectPropertyInfo> GetProperties(long projectId, string category);

    TransferLink GetDownloadLink(long projectId, DownloadTarget target, string fileName);

    TransferLink GetUploadLink(long projectId, UploadTarget target);

    List<TrackedItem> GetTrackedItems(long projectId);
}
