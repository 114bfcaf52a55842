/*
 * Wraps one cloud client, built once in the constructor, and converts plugin-side inputs to client
 * types before each request. A single `_cloudLogic` instance serves every method, so the access
 * token set through `SetToken` applies to every later call, blocking or Task-based. Most
 * operations come in a blocking form and a Task form that call matching client methods with the
 * same mappers. Apart from construction, no call order is required, and the gateway keeps no other
 * state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

/// <summary>
/// Project API service backed by the cloud BIM client.
///
/// Each call forwards to the client and maps the cloud models to the
/// plugin's own records. Blocking calls return the mapped result directly;
/// Task-returning calls map the result in a continuation.
/// </summary>
internal sealed class ServiceGateway : IProjectApiService
{
    /// <summary>
    /// The only state in the gateway; created once and never replaced, so the endpoint, program
    /// type and timeout stay fixed for the gateway's lifetime while the token can change.
    /// </summary>
    private readonly TimedCadProgram _cloudLogic;

    /// <summary>
    /// The plugin's software value is converted by `CadProgramConverter` before the client is
    /// built; a null timeout is passed through unchanged, leaving the client to apply its own
    /// default.
    /// </summary>
    public ServiceGateway(string endpoint, BimSoftware software, string accessToken, System.Nullable<System.TimeSpan> timeout = null) => _cloudLogic = new TimedCadProgram(endpoint, CadProgramConverter.ToCadProgram(software), accessToken, timeout);

    public List<TaskRecord> GetMappedEntries(long projectId, List<Annotation> levels)
    {
        // A null level list is forwarded as null rather than as an empty list, so the client can
        // tell "no levels given" from "zero levels"; otherwise each annotation is converted in
        // order.
        List<BimApiClient.LevelInfo> levelInfos = levels == null
            ? null
            : levels.ConvertAll(new Converter<Annotation, BimApiClient.LevelInfo>(LevelInfoExtensions.ToLevelInfo));
        // `ConvertAll` keeps the client's order and count, so the nth record matches the nth level
        // returned by the client.
        return _cloudLogic.MapLevels(projectId, levelInfos)
            .ConvertAll(new Converter<BimApiClient.ViewLevel, TaskRecord>(ViewLevelExtensions.ToViewLevelModel));
    }

    public List<ExportOptions4> GetItemsForProject(long projectId)
    {
        return _cloudLogic.ListViewBuildings(projectId)
            .ConvertAll(new Converter<BimApiClient.ViewBuilding, ExportOptions4>(BuildingMappingExtensions.ToRecord));
    }

    public List<ExportOptions4> GetModelFilesByName(long projectId, string name)
    {
        return _cloudLogic.FindViewBuildings(projectId, name)
            .ConvertAll(new Converter<BimApiClient.ViewBuilding, ExportOptions4>(BuildingMappingExtensions.ToRecord));
    }

    public ElementGroups CreateUploadSession(string software, List<string> modelIds, string buildingId, long projectId, bool replace)
    {
        // The software name is forwarded as a raw string here, unlike the constructor, which
        // converts a `BimSoftware` value.
        return AllocationResultMapping.ToAllocationResult(_cloudLogic.AllocateModels(software, modelIds, buildingId, projectId, replace));
    }

    public UploadRecord3 GetBuildingModel(long projectId, string modelId)
    {
        return BuildingRecordMapper.ToBuildingRecord(_cloudLogic.GetViewBuildingModel(projectId, modelId));
    }

    public List<UploadRecord3> GetBuildingModels(long projectId, string buildingId)
    {
        return _cloudLogic.ListViewBuildingModels(projectId, buildingId)
            .ConvertAll(new Converter<BimApiClient.ViewBuildingModel, UploadRecord3>(BuildingRecordMapper.ToBuildingRecord));
    }

    public List<RecordInfo2> GetFolderTree(long projectId)
    {
        // The bounding-volume mapper can yield null for a volume, so the list is mapped first and
        // filtered afterwards.
        List<RecordInfo2> volumes = _cloudLogic.GetBoundingVolumes(projectId)
            .ConvertAll(new Converter<BimApiClient.BoundingVolumeForModel, RecordInfo2>(BoundingVolumeExtensions.ToBoundingVolume));
        // Null entries are dropped, so the result can be shorter than the client's list: three
        // volumes of which one maps to null yield two records.
        return volumes.Where(volume => volume != null).ToList();
    }

    public void UpdateUploadRecord(string groupId, long projectId, string name, CaptureType type, DateTime capturedAt, Statistics bounds)
    {
        // The capture type and bounds are converted to the client's types before the call; nothing
        // is returned, so callers learn of failure only through an exception.
        _cloudLogic.CreateViewCapture(groupId, projectId, name, CaptureElementTypeMapper.ToCaptureElementType(type), capturedAt, AabbExtensions.ToAppAabb(bounds));
    }

    public FileMeta GetFileVersion(long projectId, string groupId)
    {
        return ViewCaptureExtensions.ToCaptureGroup(_cloudLogic.GetViewCaptureGroup(projectId, groupId));
    }

    public List<FileMeta> GetFileVersions(long projectId)
    {
        return _cloudLogic.ListViewCaptureGroups(projectId)
            .ConvertAll(new Converter<BimApiClient.ViewCaptureGroup, FileMeta>(ViewCaptureExtensions.ToCaptureGroup));
    }

    public ItemListStore GetItemList(long projectId, string buildingId = null)
    {
        // A null building id (the default) is forwarded as is; the client decides what mapping
        // that selects.
        return LevelMappingExtensions.ToMappingModel(_cloudLogic.GetLevelMapping(projectId, buildingId));
    }

    public void DeleteSession(string sessionId)
    {
        // Same operation as `DeleteSessionAsync`, but blocking.
        _cloudLogic.CancelUpload(sessionId);
    }

    /// <summary>
    /// Later requests carry the new token.
    /// </summary>
    public void SetToken(string token)
    {
        _cloudLogic.SetAccessToken(token);
    }

    public void Log(string message)
    {
        _cloudLogic.SendMessage(message);
    }

    public List<UploadPayload> GetAccessibleProjects()
    {
        // Each site the client lists is mapped to an `UploadPayload`, keeping order.
        return _cloudLogic.ListSites()
            .ConvertAll(new Converter<BimApiClient.ViewSite, UploadPayload>(SiteDtoMapping.ToSiteDto));
    }

    public LayoutOptions GetBuildingInfo(long projectId, long? buildingId)
    {
        return SiteRestrictionMapper.ToLimits(_cloudLogic.GetSiteRestrictions(projectId, buildingId));
    }

    public ByteRange CreateFolder(long projectId, ElementProperties properties, string filePath)
    {
        // The element properties become the 2D upload description, while the file path goes to the
        // client unchanged.
        return PluginUploadResultMapper.ToUploadResult(_cloudLogic.Upload2dModel(projectId, BuildingModel2dUploadMapping.ToModel2dUpload(properties), filePath));
    }

    public ByteRange CreateFolderFromSource(long projectId, SelectionState selection)
    {
        // Only the selection is mapped here; no file path is passed, unlike the 2D upload.
        return PluginUploadResultMapper.ToUploadResult(_cloudLogic.Upload3dModel(projectId, BuildingModelExtensions.ToBuildingModelUpload(selection)));
    }

    public List<string> GetDisciplineNames(long projectId, ValueBox page)
    {
        // The page number is unwrapped from the `ValueBox`, so a null `page` throws
        // `NullReferenceException` before any request is made.
        return _cloudLogic.ListUploadedFiles(projectId, page.GetValue());
    }

    public Task<List<TaskRecord>> GetLevelsAsync(long projectId, List<Annotation> levels)
    {
        List<BimApiClient.LevelInfo> levelInfos = levels == null
            ? null
            : levels.ConvertAll(new Converter<Annotation, BimApiClient.LevelInfo>(LevelInfoExtensions.ToLevelInfo));
        // `ContinueWith` is used without options, so the mapping runs even when the client task
        // fails. Reading `task.Result` then throws `AggregateException`, and the returned task
        // faults with it wrapped rather than being canceled. The same holds for every continuation
        // below.
        return _cloudLogic.MapLevelsAsync(projectId, levelInfos)
            .ContinueWith(task => task.Result.ConvertAll(new Converter<BimApiClient.ViewLevel, TaskRecord>(ViewLevelExtensions.ToViewLevelModel)));
    }

    public Task<List<ExportOptions4>> GetBuildingsAsync(long projectId)
    {
        return _cloudLogic.ListViewBuildingsAsync(projectId)
            .ContinueWith(task => task.Result.ConvertAll(new Converter<BimApiClient.ViewBuilding, ExportOptions4>(BuildingMappingExtensions.ToRecord)));
    }

    public Task<List<ExportOptions4>> GetBuildingsFilteredAsync(long projectId, string name)
    {
        return _cloudLogic.FindViewBuildingsAsync(projectId, name)
            .ContinueWith(task => task.Result.ConvertAll(new Converter<BimApiClient.ViewBuilding, ExportOptions4>(BuildingMappingExtensions.ToRecord)));
    }

    public Task<ElementGroups> AllocateModelAsync(BimSoftware software, List<string> modelIds, string buildingId, long projectId, bool replace)
    {
        // Calls the client variant that takes only the ids, building, project and replace flag;
        // the result is mapped as in `CreateUploadSession`.
        return _cloudLogic.AllocateModelsWithIdsAsync(modelIds, buildingId, projectId, replace)
            .ContinueWith(task => AllocationResultMapping.ToAllocationResult(task.Result));
    }

    public Task<UploadRecord3> GetBuildingModelAsync(long projectId, string modelId)
    {
        return _cloudLogic.GetViewBuildingModelAsync(projectId, modelId)
            .ContinueWith(task => BuildingRecordMapper.ToBuildingRecord(task.Result));
    }

    public Task<List<UploadRecord3>> GetBuildingModelsAsync(long projectId, string buildingId)
    {
        return _cloudLogic.ListViewBuildingModelsAsync(projectId, buildingId)
            .ContinueWith(task => task.Result.ConvertAll(new Converter<BimApiClient.ViewBuildingModel, UploadRecord3>(BuildingRecordMapper.ToBuildingRecord)));
    }

    public Task SubmitCaptureAsync(string groupId, long projectId, string name, CaptureType type, DateTime capturedAt, Statistics bounds)
    {
        // The client's task is returned directly with no continuation, so its completion, faults
        // and cancellation reach the caller unchanged.
        return _cloudLogic.CreateViewCaptureAsync(groupId, projectId, name, CaptureElementTypeMapper.ToCaptureElementType(type), capturedAt, AabbExtensions.ToAppAabb(bounds));
    }

    public Task<FileMeta> GetCaptureGroupAsync(long projectId, string groupId)
    {
        return _cloudLogic.GetViewCaptureGroupAsync(projectId, groupId)
            .ContinueWith(task => ViewCaptureExtensions.ToCaptureGroup(task.Result));
    }

    public Task<List<FileMeta>> GetCaptureGroupsAsync(long projectId)
    {
        return _cloudLogic.ListViewCaptureGroupsAsync(projectId)
            .ContinueWith(task => task.Result.ConvertAll(new Converter<BimApiClient.ViewCaptureGroup, FileMeta>(ViewCaptureExtensions.ToCaptureGroup)));
    }

    public Task<ItemListStore> GetLevelMappingAsync(long projectId, string buildingId)
    {
        return _cloudLogic.GetLevelMappingAsync(projectId, buildingId)
            .ContinueWith(task => LevelMappingExtensions.ToMappingModel(task.Result));
    }

    public Task DeleteSessionAsync(string sessionId)
    {
        // Returned directly, like `SubmitCaptureAsync`, so a canceled or failed cancellation
        // request surfaces as is.
        return _cloudLogic.CancelUploadAsync(sessionId);
    }

    public Task<List<UploadPayload>> GetSitesAsync()
    {
        return _cloudLogic.ListSitesAsync()
            .ContinueWith(task => task.Result.ConvertAll(new Converter<BimApiClient.ViewSite, UploadPayload>(SiteDtoMapping.ToSiteDto)));
    }

    public Task<LayoutOptions> GetSiteRestrictionsAsync(long projectId, long? buildingId)
    {
        return _cloudLogic.GetSiteRestrictionsAsync(projectId, buildingId)
            .ContinueWith(task => SiteRestrictionMapper.ToLimits(task.Result));
    }

    public Task<ByteRange> UploadPluginArchiveAsync(long projectId, SelectionState selection)
    {
        // Same selection mapping as `CreateFolderFromSource`, with the result mapped in a
        // continuation.
        return _cloudLogic.Upload3dModelAsync(projectId, BuildingModelExtensions.ToBuildingModelUpload(selection))
            .ContinueWith(task => PluginUploadResultMapper.ToUploadResult(task.Result));
    }

    public Task<List<string>> GetPagedNamesAsync(long projectId, int page)
    {
        // Unlike the blocking `GetDisciplineNames`, the page arrives as a plain int, and the
        // client's list is returned without mapping.
        return _cloudLogic.ListUploadedFilesAsync(projectId, page);
    }
}
