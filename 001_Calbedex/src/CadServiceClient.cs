/*
 * Gives callers an IProjectService backed by one ExtendedCadClient. Each call goes in through this
 * class, runs one command method with the arguments passed through or converted, and comes back
 * through a static mapper as the service's own type. The constructor builds the command once, and
 * every member then uses that same instance. No call has to come before another, but members that
 * throw NotSupportedException must not be reached by callers of this adapter.
 */
using System;
using System.Collections.Generic;
using App.Assets.Columns;
using Calbedex.Plugins.Core.Client.Bim.GeneratedClients;

/// <summary>
/// Adapts IProjectService onto ExtendedCadClient: each supported call forwards to one command
/// method and maps the result through a static mapper. Members that throw NotSupportedException
/// have no command behind them here.
/// </summary>
public class CadServiceClient : IProjectService
{
    /// <summary>
    /// The only state the class holds, created in the constructor and read by every forwarding
    /// member; being readonly, it cannot be replaced after construction.
    /// </summary>
    private readonly ExtendedCadClient command;

    /// <summary>
    /// The Calbedex CadProgram is converted to the service's own program type before the command is
    /// built, so callers never handle the service enum.
    /// </summary>
    public CadServiceClient(string tempFolder2, Calbedex.Plugins.Core.Client.Shared.Models.CadProgram cadProgram, string licenceKey, TimeSpan? cadProgramTimeout = null)
    {
        // The folder, licence key and optional timeout reach the command unchanged, so a null
        // timeout stays null; only the program value is converted.
        command = new ExtendedCadClient(tempFolder2, CadProgramExtensions.ToServiceCadProgram(cadProgram), licenceKey, cadProgramTimeout);
    }

    /// <summary>
    /// The key passes straight through to the command, and nothing is returned.
    /// </summary>
    public void RemoveProject(string projectKey) => command.RemoveSiteEntry(projectKey);

    public void CancelUpload(string uploadKey) => command.RemoveBuildingEntry(uploadKey);

    /// <summary>
    /// These members have no command call and throw on every invocation, whatever the arguments.
    /// </summary>
    public List<ProjectSheetInfo> GetModels(int projectId, List<LevelUserEntry> levels) => throw new NotSupportedException();

    public ProjectExportData CreateCadImport(Calbedex.Plugins.Core.Client.Shared.Models.CadProgram cadProgram, List<string> projectFolders, string licenceKey, int projectId, bool enableDebugLogging) => throw new NotSupportedException();

    public IValueStore GetDefaultSettingsFromSetupFile(int projectId, string setupId) => throw new NotSupportedException();

    public List<IValueStore> FindClashTests(int projectId, string setupId) => throw new NotSupportedException();

    public RosterBase SubmitCommit(int projectId, SearchCriteria criteria) => throw new NotSupportedException();

    public RosterBase SubmitModelCommit(int projectId, ViewSize size) => throw new NotSupportedException();

    /// <summary>
    /// ConvertAll makes a new list with one mapped entry per command result, in the same order, so
    /// an empty result gives an empty list.
    /// </summary>
    public List<IValueStore> GetClashTests(int projectId) => command.GetViewBuildingModels(projectId).ConvertAll<IValueStore>(ViewBuildingModelMapper.ToBuildingRecord);

    public SyncItem GetProjectDetails(int projectId) => BuildingStatusMapper.ToDto(command.GetBuildingStatus(projectId));

    public SceneData GetBuildingDetails(int projectId, int? buildingId) => LevelMappingExtensions.ToLocalLevelMapping(command.GetLevelMapping(projectId, buildingId));

    public UploadSelection GetUploadQuota(int projectId, int? buildingId) => DrawingExportMapping.ToSettingsModel(command.GetDrawingExportSettings(projectId, buildingId));

    /// <summary>
    /// Despite the name, this fetches export settings, passing name, parentId and kind as query
    /// arguments, and returns them mapped.
    /// </summary>
    public ReportSettings CreateFolder(int projectId, string name, string parentId, int kind) => ExportSettingsMapper.ToModelSelection(command.GetExportSettings(projectId, name, parentId, kind));

    public List<Metadata2> GetBuildings(int projectId) => command.GetViewBuildings(projectId).ConvertAll<Metadata2>(ViewBuildingMapper.ToModel);

    public List<Metadata2> FindViewsByName(int projectId, string viewName) => throw new NotSupportedException();

    public ModelSnapshot GetExportStatus(int projectId, string modelId) => DrawingModelMapper.ToViewModel(command.GetDrawingModelData(projectId, modelId));

    public List<ProjectBase> GetAllProjects() => command.GetViewSites().ConvertAll<ProjectBase>(ViewSiteExtensions.ToDto);

    /// <summary>
    /// Disconnecting here only asks the command to reset its cache.
    /// </summary>
    public void Disconnect() => command.RequestCacheReset();

    /// <summary>
    /// The holder's value goes first and the project id second, the reverse of this method's
    /// parameter order, so a null holder throws before the command runs.
    /// </summary>
    public List<string> GetProjectFileNames(int projectId, ValueHolder2 holder) => command.GetStringList(holder.GetValue(), projectId);

    /// <summary>
    /// Levels and fragments are converted element by element to the command's types before upload;
    /// all other arguments, including a null projectId, pass through unchanged.
    /// </summary>
    public RosterBase StartCommit(List<LevelUserEntry> levels, List<DocumentRecord> fragments, List<string> referencedViewIds, int regularView, int? projectId, bool supportDisciplines, string registrationId, string username, string password, string instanceUrl)
        => UploadResultMappings.ToLocalUpload(command.UploadFragments(
            levels.ConvertAll<CadModelClient.LevelInfo>(LevelInfoMapper.ToExternalLevelInfo),
            fragments.ConvertAll<CadModelClient.FragmentInfo>(FragmentInfoMapper.ToFragmentInfo),
            referencedViewIds, regularView, projectId, supportDisciplines, registrationId, username, password, instanceUrl));

    public PluginMetadataView CreateModelRevision(int projectId, int buildingId, int? modelId, string name, string comment) => BuildingModelSelectionMapper.ToModelSelectionDto(command.GetBuildingModelSelection(projectId, buildingId, modelId, name, comment));

    public DisplayOptions GetBuildingModel(int projectId, int? buildingId) => SiteRestrictionMapper.ToRestrictionsModel(command.GetSiteRestrictions(projectId, buildingId));

    /// <summary>
    /// The content kind becomes a legacy element type and the capture request becomes a bounding
    /// box before posting; the other values are forwarded as given.
    /// </summary>
    public void RecordUploadEvent(string uploadId, int projectId, string elementId, ContentKind kind, DateTime timestamp, CaptureRequest request)
        => command.PostCaptureElement(uploadId, projectId, elementId, ElementKindExtensions.ToLegacyElementType(kind), timestamp, AabbExtensions.ToDtoAabb(request));

    public Counter FindModelFile(int projectId, string value) => ViewCaptureGroupMapper.ToDto(command.GetViewCaptureGroup(projectId, value));

    /// <summary>
    /// Uses the same mapper as FindModelFile, so a group maps the same way in list and single
    /// lookups.
    /// </summary>
    public List<Counter> GetModelFiles(int projectId) => command.GetViewCaptureGroups(projectId).ConvertAll<Counter>(ViewCaptureGroupMapper.ToDto);
}
