/*
 * Adapts a timed CAD program client to the ICalbedexApi contract. Each method maps its plugin-side
 * arguments to the inner client's types, calls the one wrapped client created in the constructor,
 * and converts the reply through a static mapper. Synchronous methods convert results inline. Most
 * asynchronous ones attach a ContinueWith that reads the finished task's Result and converts it,
 * while the few with nothing to convert return the inner task unchanged. Apart from that wrapped
 * client the class holds no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calbedex.Plugins.Core.Client.Shared.Models;

internal sealed class ViewDataClient : ICalbedexApi
{
    /// <summary>
    /// Every call in the class goes through this instance, which is assigned once in the
    /// constructor and never replaced.
    /// </summary>
    private readonly TimedCadProgram _innerClient;

    /// <summary>
    /// The plugin's CadProgram is converted to the inner client's enum once, here, and a null
    /// requestTimeout is passed on unchanged.
    /// </summary>
    public ViewDataClient(string serverUrl, CadProgram program, string projectGuid, TimeSpan? requestTimeout = null)
    {
        _innerClient = new TimedCadProgram(serverUrl, CadProgramExtensions2.ToCadProgramEnum(program), projectGuid, requestTimeout);
    }

    public System.Collections.Generic.List<TitleBlock> GetViewLevels(
                long projectId,
                System.Collections.Generic.List<RecordInfo> levels)
    {
        // A null levels list is forwarded as null rather than as an empty list, because the
        // null-conditional skips ConvertAll. Otherwise each RecordInfo is mapped one for one, so
        // three levels in give three LevelInfo out.
        var viewLevels = _innerClient.GetViewLevels(
                projectId,
                levels?.ConvertAll(LevelInfoMapper.ToLevelInfo));

        // ConvertAll keeps the inner client's order, so the returned title blocks line up with the
        // server's level list.
        return viewLevels.ConvertAll(ViewLevelMapper.ToLevelModel);
    }

    public System.Collections.Generic.List<ProjectRecordInfo> GetBuildings(long projectId)
    {
        return _innerClient.GetBuildings(projectId).ConvertAll(ViewBuildingMapper.ToBuildingInfo);
    }

    public System.Collections.Generic.List<ProjectRecordInfo> GetBuildingsByFilter(
                long projectId,
                string filter)
    {
        return _innerClient.GetBuildingsByFilter(projectId, filter).ConvertAll(ViewBuildingMapper.ToBuildingInfo);
    }

    public UploadBatch AllocateModel(
                string cadProgramName,
                System.Collections.Generic.List<string> modelNames,
                string buildingId,
                long projectId,
                bool allowReplace)
    {
        // The caller's string program name goes to the inner call untouched; only the returned
        // allocation is converted.
        return AllocationResultMapper.ToAllocationResult(
                _innerClient.AllocateModel(cadProgramName, modelNames, buildingId, projectId, allowReplace));
    }

    public WorkItemRecord GetBuildingModel(
                long projectId,
                string modelId)
    {
        return ViewBuildingModelExtensions.ToBuildingModel(_innerClient.GetBuildingModel(projectId, modelId));
    }

    public System.Collections.Generic.List<WorkItemRecord> GetBuildingModels(
                long projectId,
                string buildingId)
    {
        return _innerClient.GetBuildingModels(projectId, buildingId).ConvertAll(ViewBuildingModelExtensions.ToBuildingModel);
    }

    public System.Collections.Generic.List<CheckpointInfo> GetBoundingVolumes(long projectId)
    {
        // Mapping runs before filtering, and any volume the mapper turns into null is dropped. The
        // returned list can therefore be shorter than the server's: four volumes of which one maps
        // to null yield three checkpoints.
        return _innerClient.GetBoundingVolumes(projectId)
            .ConvertAll(BoundingVolumeMapping.ToBoundingVolumeModel)
            .Where(volume => volume != null)
            .ToList();
    }

    public void SaveCapture(
                string modelId,
                long projectId,
                string name,
                ScanKind kind,
                DateTime capturedAt,
                BoundingBox bounds)
    {
        // Both the scan kind and the bounding box are translated into the inner client's types
        // before the call is made.
        _innerClient.SaveCapture(
                modelId,
                projectId,
                name,
                CaptureMetadataMapper.ToCoreScanKind(kind),
                capturedAt,
                AabbExtensions.ToAppAABB(bounds));
    }

    public ItemMeta GetCaptureGroup(
                long projectId,
                string groupId)
    {
        return CaptureGroupMapper.ToItemMeta(_innerClient.GetCaptureGroup(projectId, groupId));
    }

    public System.Collections.Generic.List<ItemMeta> GetCaptureGroups(long projectId)
    {
        return _innerClient.GetCaptureGroups(projectId).ConvertAll(CaptureGroupMapper.ToItemMeta);
    }

    public LevelMappingItem GetLevelMapping(
                long projectId,
                string buildingId = null)
    {
        // When buildingId is omitted, the null default is forwarded as is. The async counterpart
        // has no default, so its callers must pass a value.
        return LevelMappingMapper.ToLevelMappingModel(_innerClient.GetLevelMapping(projectId, buildingId));
    }

    public void RemoveModel(string modelId)
    {
        _innerClient.RemoveModel(modelId);
    }

    public System.Collections.Generic.List<SiteItem> GetSites()
    {
        return _innerClient.GetSites().ConvertAll(ViewSiteExtensions.ToSiteInfo);
    }

    public RangeInfo GetSiteRestrictions(long projectId, long? siteId)
    {
        // A null siteId is forwarded as null, and the inner result is reshaped into a RangeInfo.
        return SiteRestrictionsMapper.ToSiteLimits(_innerClient.GetSiteRestrictions(projectId, siteId));
    }

    public RemoteResource UploadPackageFromSource(
                long projectId,
                FileMetadata metadata,
                string source)
    {
        // Only the metadata is mapped into the inner upload model; the source string is passed
        // through unchanged.
        return UploadResultExtensions.ToUploadResult(
                _innerClient.UploadPackageFromSource(projectId, BuildingModelMapper.ToUploadModel(metadata), source));
    }

    public RemoteResource UploadPackage(
                long projectId,
                UploadPackage package)
    {
        return UploadResultExtensions.ToUploadResult(
                _innerClient.UploadPackage(projectId, UploadPackageMapper.ToUploadRequest(package)));
    }

    public System.Collections.Generic.List<string> GetIdentifiers(long projectId, ModelQuery query)
    {
        // Identifiers are plain strings, so the inner list is returned as is, with no per-item
        // mapping.
        return _innerClient.GetIdentifiers(projectId, query.ToRequest());
    }

    public Task<System.Collections.Generic.List<TitleBlock>> GetViewLevelsAsync(
                long projectId,
                System.Collections.Generic.List<RecordInfo> levels)
    {
        // Arguments are mapped synchronously, so a mapping error throws from this call itself
        // rather than from the returned task.
        var viewLevels = _innerClient.GetViewLevelsAsync(
                projectId,
                levels?.ConvertAll(LevelInfoMapper.ToLevelInfo));

        // The continuation runs once the inner task ends, whatever its outcome. If that task
        // faulted or was cancelled, reading Result throws an AggregateException, which faults the
        // returned task. Every continuation-based method below follows this same pattern.
        return viewLevels.ContinueWith(t => t.Result.ConvertAll(ViewLevelMapper.ToLevelModel));
    }

    public Task<System.Collections.Generic.List<ProjectRecordInfo>> GetBuildingsAsync(long projectId)
    {
        var buildings = _innerClient.GetBuildingsAsync(projectId);

        return buildings.ContinueWith(t => t.Result.ConvertAll(ViewBuildingMapper.ToBuildingInfo));
    }

    public Task<System.Collections.Generic.List<ProjectRecordInfo>> GetBuildingsByFilterAsync(
                long projectId,
                string filter)
    {
        var buildings = _innerClient.GetBuildingsByFilterAsync(projectId, filter);

        return buildings.ContinueWith(t => t.Result.ConvertAll(ViewBuildingMapper.ToBuildingInfo));
    }

    public Task<UploadBatch> AllocateModelAsync(
                CadProgram program,
                System.Collections.Generic.List<string> modelNames,
                string buildingId,
                long projectId,
                bool allowReplace)
    {
        // Only the model names, building, project and replace flag reach the inner async
        // allocation; the reply is converted in the continuation.
        var allocation = _innerClient.AllocateModelAsync(
                modelNames, buildingId, projectId, allowReplace);

        return allocation.ContinueWith(t => AllocationResultMapper.ToAllocationResult(t.Result));
    }

    public Task<WorkItemRecord> GetBuildingModelAsync(
                long projectId,
                string modelId)
    {
        var model = _innerClient.GetBuildingModelAsync(projectId, modelId);

        return model.ContinueWith(t => ViewBuildingModelExtensions.ToBuildingModel(t.Result));
    }

    public Task<System.Collections.Generic.List<WorkItemRecord>> GetBuildingModelsAsync(
                long projectId,
                string buildingId)
    {
        var models = _innerClient.GetBuildingModelsAsync(projectId, buildingId);

        return models.ContinueWith(t => t.Result.ConvertAll(ViewBuildingModelExtensions.ToBuildingModel));
    }

    public Task SaveCaptureAsync(
                string modelId,
                long projectId,
                string name,
                ScanKind kind,
                DateTime capturedAt,
                BoundingBox bounds)
    {
        // The scan kind and bounds are converted before the inner call starts, so a conversion
        // error surfaces synchronously.
        var saveTask = _innerClient.SaveCaptureAsync(
                modelId,
                projectId,
                name,
                CaptureMetadataMapper.ToCoreScanKind(kind),
                capturedAt,
                AabbExtensions.ToAppAABB(bounds));

        // Nothing needs mapping on completion, so the inner task is handed back directly, and its
        // completion and any exception reach the caller without an extra wrapper.
        return saveTask;
    }

    public Task<ItemMeta> GetCaptureGroupAsync(
                long projectId,
                string groupId)
    {
        var group = _innerClient.GetCaptureGroupAsync(projectId, groupId);

        return group.ContinueWith(t => CaptureGroupMapper.ToItemMeta(t.Result));
    }

    public Task<System.Collections.Generic.List<ItemMeta>> GetCaptureGroupsAsync(long projectId)
    {
        var groups = _innerClient.GetCaptureGroupsAsync(projectId);

        return groups.ContinueWith(t => t.Result.ConvertAll(CaptureGroupMapper.ToItemMeta));
    }

    public Task<LevelMappingItem> GetLevelMappingAsync(
                long projectId,
                string buildingId)
    {
        var mapping = _innerClient.GetLevelMappingAsync(projectId, buildingId);

        return mapping.ContinueWith(t => LevelMappingMapper.ToLevelMappingModel(t.Result));
    }

    public Task RemoveModelAsync(string modelId)
    {
        // This method is a straight pass-through; the caller awaits the inner task itself.
        return _innerClient.RemoveModelAsync(modelId);
    }

    public Task<System.Collections.Generic.List<SiteItem>> GetSitesAsync()
    {
        var sites = _innerClient.GetSitesAsync();

        return sites.ContinueWith(t => t.Result.ConvertAll(ViewSiteExtensions.ToSiteInfo));
    }

    public Task<RangeInfo> GetSiteRestrictionsAsync(long projectId, long? siteId)
    {
        var restrictions = _innerClient.GetSiteRestrictionsAsync(projectId, siteId);

        return restrictions.ContinueWith(t => SiteRestrictionsMapper.ToSiteLimits(t.Result));
    }

    public Task<RemoteResource> UploadPackageAsync(
                long projectId,
                UploadPackage package)
    {
        // The package is mapped into an upload request before the inner call, and only the
        // completed result is converted afterwards.
        var upload = _innerClient.UploadPackageAsync(
                projectId, UploadPackageMapper.ToUploadRequest(package));

        return upload.ContinueWith(t => UploadResultExtensions.ToUploadResult(t.Result));
    }

    public Task<System.Collections.Generic.List<string>> GetSiteIdsAsync(
                long projectId,
                int count)
    {
        // The count is forwarded unchanged, and the string list needs no conversion, so the inner
        // task is returned directly.
        var siteIds = _innerClient.GetSiteIdsAsync(projectId, count);

        return siteIds;
    }
}
