/*
 * Defines the calls a BIM plugin makes to the service. It lists sites, buildings, levels and
 * capture groups, reserves upload slots, and uploads capture elements. It allocates and looks up
 * building models, uploads 2D, 3D or combined level and fragment data, fetches export settings,
 * validates the user and the model selection, and logs errors and telemetry. Upload calls return
 * IUploadResult and model lookups return IBimBuildingModel, so callers depend only on those
 * interfaces.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Bim.Models;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Client.Bim.Interfaces
{
    public interface IBimService
    {
        List<string> CreateUploadSlots(int siteId, PayloadCount payloadCount);
        BuildingStatus GetBuildingStatus(int buildingId);
        /// <summary>
        /// buildingModelId may be left out, which passes null.
        /// </summary>
        CalbedexLevelMapping GetLevels(int buildingId, int? buildingModelId = null);
        List<ViewBuilding> GetSiteBuildings(int siteId);
        /// <summary>
        /// buildingModel3dId is nullable but has no default, so callers must pass it explicitly.
        /// </summary>
        SiteRestrictions GetSiteRestrictions(int buildingId, int? buildingModel3dId);
        List<ViewSite> GetUserSites();
        void LogError(string message);
        void LogTelemetry(string json);
        void UploadCaptureElement(string payloadGuid, int groupId, string dataDescriptor, CaptureElementType fileType, DateTime recordingTime, AppAabb aabb);
        ViewCaptureGroup AddCaptureGroup(int siteId, string name);
        List<ViewCaptureGroup> GetCaptureGroupForSite(int siteId);
        List<ViewBuilding> GetSiteBuildingsBySourceRef(int siteId, string sourceFileReferenceId);
        List<ViewLevel> AddOrUpdateLevels(int buildingId, List<LevelInfo> levels);
        ModelAllocationResult AllocateModelsForBuildingModel(CadProgram cadProgram, List<string> externalIds, string sourceFileReferenceId, int buildingTransformId, bool canRemap);
        IBimBuildingModel GetBuildingModelFromDrawing(int siteId, string drawingExternalId);
        List<IBimBuildingModel> GetBuildingModelForBuilding(int baseBuildingId, string sourceFileReferenceId);
        IUploadResult Upload2d(int buildingModelId, BuildingModel2dUpload buildingModel2dUpload);
        IUploadResult Upload3d(int buildingModelId, BuildingModel3dUpload buildingModel3dUpload);
        DrawingModelData GetModelFromDrawing(int siteId, string drawingExternalId);
        List<IBimBuildingModel> GetBuildingModels(int buildingId);
        ExportSettings GetExportSettings(int siteId, string documentEpisodeId, string fileName, int buildingModelId);
        DrawingExportSettings GetDrawingExportSettings(int buildingId, int? buildingModelId);
        /// <summary>
        /// Upload takes a nullable model id together with level, fragment and deleted-fragment
        /// lists in one call, whereas Upload2d and Upload3d require a non-null model id.
        /// </summary>
        IUploadResult Upload(List<LevelInfo> levels, List<FragmentInfo> fragments, List<string> deletedFragments, int buildingId, int? buildingModelId, bool surroundings, string modelName, string originalFileName, string externalId, string proxyUrl);
        BuildingModelSelection ValidateBuildingModelSelection(int siteId, int buildingId, int? buildingModelId, string revitFileId, string fileName);
        void ValidateUser();
    }
}
