/*
 * Wraps a single SDK client and exposes it through IProjectService. Each call converts its
 * arguments into the SDK's types with static mapper or extension classes, calls the client, and
 * maps the result back into local models. Synchronous methods map the result as soon as the client
 * returns it. The async versions attach the same mapping as a ContinueWith continuation on the
 * client's task. The client is built once in the constructor and is the only state the adapter
 * holds.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calbedex.Plugins.Core.Client.Shared.Models;

/// <summary>
/// Adapter class that wraps the SDK to maintain compatibility with existing plugin code
/// </summary>
internal sealed class PluginApiAdapter : IProjectService
{
    /// <summary>
    /// The only state in the adapter, assigned once in the constructor and used by every method
    /// below.
    /// </summary>
    private readonly ExpiringEntry _sdkClient;

    /// <summary>
    /// All three values go straight to the client; a null timeout is forwarded as null, not
    /// replaced by a default here.
    /// </summary>
    public PluginApiAdapter(string baseUrl, string authKey, TimeSpan? timeout = null)
    {
        _sdkClient = new ExpiringEntry(baseUrl, authKey, timeout);
    }

    #region Views

    /// <summary>
    /// Each caller entry is mapped to the SDK level form before the call, and each returned item is
    /// mapped back. ConvertAll keeps order and count, so an empty list produces an empty request. A
    /// null levelInfos throws NullReferenceException before the client is reached.
    /// </summary>
    public List<ProjectSheetInfo> GetLevels(int viewId, List<LevelUserEntry> levelInfos)
    {
        return _sdkClient.GetLevelsForBuilding(viewId, levelInfos.ConvertAll(LevelInfoMapper.ToLevelInfo))
            .ConvertAll(ViewLevelMappings.ToLocalView);
    }

    /// <summary>
    /// Uses the one-argument client overload with no filter; SearchBuildings calls the same method
    /// with a filter and maps the results the same way.
    /// </summary>
    public List<Metadata2> GetBuildings(int viewId)
    {
        return _sdkClient.GetBuildingsForViewId(viewId)
            .ConvertAll(ViewBuildingMapper.ToModel);
    }

    public List<Metadata2> SearchBuildings(int viewId, string buildingFilter)
    {
        return _sdkClient.GetBuildingsForViewId(viewId, buildingFilter)
            .ConvertAll(ViewBuildingMapper.ToModel);
    }

    /// <summary>
    /// The CAD program enum is converted and the id list and limits are passed through unchanged.
    /// The single allocation result is mapped back by AllocationResultMapper, the same mapper
    /// AllocateModelAsync uses.
    /// </summary>
    public ProjectExportData CreateCadImport(
        CadProgram modelProgram,
        List<string> modelIds,
        string applicationId,
        int maxBuildingsRetrieved,
        bool includeAbandoned)
    {
        return AllocationResultMapper.ToLocalAllocationResult(_sdkClient.GetModelAllocations(
            CadProgramExtensions.ToCadProgramEnum(modelProgram),
            modelIds,
            applicationId,
            maxBuildingsRetrieved,
            includeAbandoned));
    }

    /// <summary>
    /// Calls the single-model overload, so one record is mapped rather than a list.
    /// </summary>
    public IValueStore FindBuildingModel(int modelId, string buildingFilter)
    {
        return ViewBuildingModelMapper.ToBuildingRecord(_sdkClient.GetBuildingModel(modelId, buildingFilter));
    }

    public ModelSnapshot GetExportStatus(int viewId, string fileName)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Lists building models for the view and maps each one with the same mapper as
    /// FindBuildingModel, so both return IValueStore records of one shape.
    /// </summary>
    public List<IValueStore> FindClashTests(int viewId, string buildingFilter)
    {
        return _sdkClient.GetBuildingModels(viewId, buildingFilter)
            .ConvertAll(ViewBuildingModelMapper.ToBuildingRecord);
    }

    public List<IValueStore> GetClashTests(int viewId)
    {
        throw new NotSupportedException();
    }

    public ReportSettings CreateFolder(int viewId, string name, string parentPath, int siteId)
    {
        throw new NotSupportedException();
    }

    public UploadSelection GetUploadQuota(int siteId, int? viewId)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// The status read by view id is mapped to a SyncItem in one step, with no list involved.
    /// </summary>
    public SyncItem GetProjectDetails(int viewId)
    {
        return BuildingStatusMapper.ToDto(_sdkClient.GetBuildingStatusByViewId(viewId));
    }

    #endregion

    #region Uploads

    /// <summary>
    /// Converts the content kind and the capture request to their SDK types before inserting.
    /// Nothing from the insert is returned, so a failure shows up only as an exception from the
    /// client.
    /// </summary>
    public void RecordUploadEvent(string localPath, int viewId, string fileName,
        ContentKind fileType, DateTime timestamp, CaptureRequest operation)
    {
        _sdkClient.InsertAttachmentForViewId(
            localPath,
            viewId,
            fileName,
            ElementKindExtensions.ToCaptureElementType(fileType),
            timestamp,
            AabbExtensions.ToAppAabb(operation));
    }

    /// <summary>
    /// The two-argument overload returns a single group, mapped by ToDto; GetModelFiles uses the
    /// one-argument overload, which returns a list.
    /// </summary>
    public Counter FindModelFile(int captureGroupId, string fileName)
    {
        return ViewCaptureGroupMapper.ToDto(_sdkClient.GetCaptureGroupsForView(captureGroupId, fileName));
    }

    public List<Counter> GetModelFiles(int viewId)
    {
        return _sdkClient.GetCaptureGroupsForView(viewId)
            .ConvertAll(ViewCaptureGroupMapper.ToDto);
    }

    public SceneData GetBuildingDetails(int levelMappingId, int? lenientThreshold = null)
    {
        return LevelMappingExtensions.ToLocalLevelMapping(_sdkClient.GetViewLevels(levelMappingId));
    }

    #endregion

    #region Sites

    /// <summary>
    /// Both this method and CancelUpload are keyed only by the project path; this one calls the
    /// client's narrower delete, named for the view and site tables.
    /// </summary>
    public void RemoveProject(string projectPath)
    {
        _sdkClient.DeleteAllRowsFromViewAndSiteTables(projectPath);
    }

    /// <summary>
    /// Calls the wider delete, whose name also covers the level, building, capture group and file
    /// tables.
    /// </summary>
    public void CancelUpload(string projectPath)
    {
        _sdkClient.DeleteAllRowsFromViewSiteLevelBuildingCaptureGroupFileAndViewTables(projectPath);
    }

    /// <summary>
    /// Takes no arguments and maps every site the client returns, keeping their order.
    /// </summary>
    public List<ProjectBase> GetAllProjects()
    {
        return _sdkClient.GetAllSitesFromDatabase()
            .ConvertAll(ViewSiteExtensions.ToDto);
    }

    /// <summary>
    /// siteId and the optional viewId are passed on unchanged, including a null viewId; the
    /// restrictions are mapped into DisplayOptions.
    /// </summary>
    public DisplayOptions GetBuildingModel(int siteId, int? viewId)
    {
        return SiteRestrictionMapper.ToRestrictionsModel(_sdkClient.GetSiteRestrictions(siteId, viewId));
    }

    /// <summary>
    /// SubmitCommit and SubmitModelCommit both call UploadModel and map the result with the same
    /// mapper. They differ only in which mapper builds the upload payload from the argument type.
    /// </summary>
    public RosterBase SubmitCommit(int siteId, SearchCriteria fileRepo)
    {
        return UploadResultMappings.ToBuildingModel(_sdkClient.UploadModel(siteId, UploadMappingExtensions.ToUpload(fileRepo)));
    }

    public RosterBase SubmitModelCommit(int siteId, ViewSize fileRepo)
    {
        return UploadResultMappings.ToBuildingModel(_sdkClient.UploadModel(siteId, BuildingModelMapper.ToBuildingUpload(fileRepo)));
    }

    public RosterBase StartCommit(List<LevelUserEntry> levels, List<DocumentRecord> documents, List<string> modelIds,
        int siteId, int? viewId, bool includeAbandoned, string applicationId, string name, string folderPath, string version)
    {
        throw new NotSupportedException();
    }

    public PluginMetadataView CreateModelRevision(int siteId, int buildingId, int? captureGroupId, string name, string version)
    {
        throw new NotSupportedException();
    }

    public void Disconnect()
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// The wrapped siteId is unwrapped with GetValue before the call, and the client's list of ids
    /// is returned without mapping.
    /// </summary>
    public List<string> GetProjectFileNames(int viewId, ValueHolder2 siteId)
    {
        return _sdkClient.GetApplicationIdsFromBuilding(viewId, siteId.GetValue());
    }

    /// <summary>
    /// The CAD program is converted as in CreateCadImport, and the last version record is mapped
    /// back.
    /// </summary>
    public ExportFlags GetVersionInfo(string applicationId, CadProgram cadProgram)
    {
        return VersionInfoMapper.ToVersionRecord(
            _sdkClient.GetLastModelVersionInformation(applicationId, CadProgramExtensions.ToCadProgramEnum(cadProgram)));
    }

    #endregion

    #region Async

    /// <summary>
    /// Every mapped async method follows this pattern. The continuation runs whether the client
    /// task succeeded, faulted or was canceled. Reading task.Result in the faulted or canceled case
    /// throws, so the returned task faults with an AggregateException that wraps the original one.
    /// No scheduler is given, so the continuation runs on TaskScheduler.Current.
    /// </summary>
    public Task<List<ProjectSheetInfo>> GetLevelsAsync(int viewId, List<LevelUserEntry> levelInfos)
    {
        return _sdkClient.GetLevelsForBuildingAsync(viewId, levelInfos.ConvertAll(LevelInfoMapper.ToLevelInfo))
            .ContinueWith(task => task.Result.ConvertAll(ViewLevelMappings.ToLocalView));
    }

    public Task<List<Metadata2>> GetBuildingsAsync(int viewId)
    {
        return _sdkClient.GetBuildingsForViewIdAsync(viewId)
            .ContinueWith(task => task.Result.ConvertAll(ViewBuildingMapper.ToModel));
    }

    public Task<List<Metadata2>> SearchBuildingsAsync(int viewId, string buildingFilter)
    {
        return _sdkClient.GetBuildingsForViewIdAsync(viewId, buildingFilter)
            .ContinueWith(task => task.Result.ConvertAll(ViewBuildingMapper.ToModel));
    }

    /// <summary>
    /// Async form of CreateCadImport: the same argument conversion and the same result mapper,
    /// applied in the continuation.
    /// </summary>
    public Task<ProjectExportData> AllocateModelAsync(
        CadProgram modelProgram,
        List<string> modelIds,
        string applicationId,
        int maxBuildingsRetrieved,
        bool includeAbandoned)
    {
        return _sdkClient.GetModelAllocationsAsync(
                CadProgramExtensions.ToCadProgramEnum(modelProgram),
                modelIds,
                applicationId,
                maxBuildingsRetrieved,
                includeAbandoned)
            .ContinueWith(task => AllocationResultMapper.ToLocalAllocationResult(task.Result));
    }

    public Task<IValueStore> GetBuildingModelAsync(int modelId, string buildingFilter)
    {
        return _sdkClient.GetBuildingModelAsync(modelId, buildingFilter)
            .ContinueWith(task => ViewBuildingModelMapper.ToBuildingRecord(task.Result));
    }

    public Task<List<IValueStore>> GetBuildingModelsAsync(int viewId, string buildingFilter)
    {
        return _sdkClient.GetBuildingModelsAsync(viewId, buildingFilter)
            .ContinueWith(task => task.Result.ConvertAll(ViewBuildingModelMapper.ToBuildingRecord));
    }

    public Task<SyncItem> GetBuildingStatusAsync(int viewId)
    {
        return _sdkClient.GetBuildingStatusByViewIdAsync(viewId)
            .ContinueWith(task => BuildingStatusMapper.ToDto(task.Result));
    }

    /// <summary>
    /// The client task is returned as is, with no continuation, so its fault or cancellation
    /// reaches the caller without extra wrapping.
    /// </summary>
    public Task SubmitCaptureAsync(string localPath, int viewId, string fileName,
        ContentKind fileType, DateTime timestamp, CaptureRequest operation)
    {
        return _sdkClient.InsertAttachmentForViewIdAsync(
            localPath,
            viewId,
            fileName,
            ElementKindExtensions.ToCaptureElementType(fileType),
            timestamp,
            AabbExtensions.ToAppAabb(operation));
    }

    public Task<Counter> GetCaptureGroupAsync(int captureGroupId, string fileName)
    {
        return _sdkClient.GetCaptureGroupsForViewAsync(captureGroupId, fileName)
            .ContinueWith(task => ViewCaptureGroupMapper.ToDto(task.Result));
    }

    public Task<List<Counter>> GetCaptureGroupsAsync(int viewId)
    {
        return _sdkClient.GetCaptureGroupsForViewAsync(viewId)
            .ContinueWith(task => task.Result.ConvertAll(ViewCaptureGroupMapper.ToDto));
    }

    /// <summary>
    /// One mapped result per level mapping id, as in the synchronous GetBuildingDetails.
    /// </summary>
    public Task<SceneData> GetLevelMappingAsync(int levelMappingId)
    {
        return _sdkClient.GetViewLevelsAsync(levelMappingId)
            .ContinueWith(task => LevelMappingExtensions.ToLocalLevelMapping(task.Result));
    }

    /// <summary>
    /// Returned directly like SubmitCaptureAsync; it calls the narrower of the two deletes, while
    /// ClearSiteAsync calls the wider one.
    /// </summary>
    public Task RemoveSiteAsync(string projectPath)
    {
        return _sdkClient.DeleteAllRowsFromViewAndSiteTablesAsync(projectPath);
    }

    public Task ClearSiteAsync(string projectPath)
    {
        return _sdkClient.DeleteAllRowsFromViewSiteLevelBuildingCaptureGroupFileAndViewTablesAsync(projectPath);
    }

    /// <summary>
    /// Maps every site in the continuation and keeps their order, as in GetAllProjects.
    /// </summary>
    public Task<List<ProjectBase>> GetSitesAsync()
    {
        return _sdkClient.GetAllSitesFromDatabaseAsync()
            .ContinueWith(task => task.Result.ConvertAll(ViewSiteExtensions.ToDto));
    }

    public Task<DisplayOptions> GetSiteRestrictionsAsync(int siteId, int? viewId)
    {
        return _sdkClient.GetSiteRestrictionsAsync(siteId, viewId)
            .ContinueWith(task => SiteRestrictionMapper.ToRestrictionsModel(task.Result));
    }

    /// <summary>
    /// The async upload forms pair with SubmitCommit and SubmitModelCommit and use the same payload
    /// mappers.
    /// </summary>
    public Task<ConfigurationValues> UploadPluginAsync(int siteId, SearchCriteria fileRepo)
    {
        return _sdkClient.UploadModelAsync(siteId, UploadMappingExtensions.ToUpload(fileRepo))
            .ContinueWith(task => UploadResultMappings.ToBuildingModel(task.Result));
    }

    public Task<ConfigurationValues> UploadPluginReferenceAsync(int siteId, ViewSize fileRepo)
    {
        return _sdkClient.UploadModelAsync(siteId, BuildingModelMapper.ToBuildingUpload(fileRepo))
            .ContinueWith(task => UploadResultMappings.ToBuildingModel(task.Result));
    }

    /// <summary>
    /// Unlike GetProjectFileNames, siteId here is a plain int, and the client task is returned
    /// unmapped.
    /// </summary>
    public Task<List<string>> GetSiteIdsAsync(int viewId, int siteId)
    {
        return _sdkClient.GetApplicationIdsFromBuildingAsync(viewId, siteId);
    }

    /// <summary>
    /// Same conversion as GetVersionInfo, with the mapping moved into the continuation.
    /// </summary>
    public Task<ExportFlags> GetVersionInfoAsync(string applicationId, CadProgram cadProgram)
    {
        return _sdkClient.GetLastModelVersionInformationAsync(applicationId, CadProgramExtensions.ToCadProgramEnum(cadProgram))
            .ContinueWith(task => VersionInfoMapper.ToVersionRecord(task.Result));
    }

    #endregion
}
