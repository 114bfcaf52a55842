/*
 * Repository and factory contracts. ISessionServices hands out the repositories, with
 * GetModelRepositoryFor choosing one by CAD program and version string. IModelRepository works
 * mostly by long project id, and IServiceFactory builds each web client for a given AuthTokenKind.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using System;
using System.Collections.Generic;

public interface IModelRepository
{
    List<string> FindModelNames(long projectId, ModelFilter filter);
    ModelRecord FindModelByName(long projectId, string name);
    List<BimBuilding> ListModelsByProject(long projectId);
    /// <summary>
    /// revisionId is nullable, so callers may pass no revision.
    /// </summary>
    RevisionRecord GetModelRevision(long modelId, long? revisionId);
    List<SourceFormat> ListSupportedFormats();
    /// <summary>
    /// Takes the model GUID as a string, not the long ids that other members use.
    /// </summary>
    void DeleteModel(string modelGuid);
    void RegisterUploadedModel(string fileName, long projectId, string location, ScanFileKind kind, DateTime timestamp, UploadOptions options);
    FolderRecord GetFolderByPath(long projectId, string path);
    List<FolderRecord> ListFolders(long projectId);
    List<BimBuilding> SearchModels(long projectId, string searchText);
    List<BuildingMatch> MatchModelsToBuildings(long projectId, List<BuildingRef> buildings);
    ModelUploadRequest CreateModelUpload(string fileName, List<string> files, string location, long projectId, bool overwrite);
    UploadStatus GetUploadStatus(long projectId, string uploadId);
    /// <summary>
    /// Takes the same project and upload id as GetUploadStatus, but returns a list.
    /// </summary>
    List<UploadStatus> ListUploadStatuses(long projectId, string uploadId);
    /// <summary>
    /// Two overloads: one takes settings plus a revision string, the other a single options object.
    /// </summary>
    RevisionInfo ResolveRevision(long modelId, ResolveSettings settings, string revision);
    RevisionInfo ResolveRevision(long modelId, ResolveOptions options);
    List<ArchivedModel> ListArchivedModels(long projectId);
}

public interface ISessionServices
{
    IModelRepository GetModelRepository();
    IProjectRepository GetUserRepository();
    FolderRepository GetFolderRepository();
    IProjectSession GetCacheRepository();
    IModelRepository GetModelRepositoryFor(CadProgram program, string version);
}

internal interface IServiceFactory
{
    IPagedItemClient CreateWebService(AuthTokenKind tokenKind);
    IAttributeClient CreateAttributeClient(AuthTokenKind tokenKind);
    IItemsApiClient CreateItemsClient(AuthTokenKind tokenKind);
    IItemClient CreateNotificationService(AuthTokenKind tokenKind);
    CacheService CreateCacheService(AuthTokenKind tokenKind);
}
