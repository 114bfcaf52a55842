/*
 * Two request types, scoped by project or by project and folder, plus a factory contract. Each
 * request derives from EntityBase with its result type as the argument, and IRecordFactory pairs
 * them: CreateProjectResult takes ProjectScopedRequest and returns ProjectResult, and
 * CreateFolderPayload takes FolderScopedRequest and returns FolderPayload.
 */
using System.Collections.Generic;

internal sealed class ProjectScopedRequest : EntityBase<ProjectResult>
{
    public long ProjectID;
}

internal sealed class FolderScopedRequest : EntityBase<FolderPayload>
{
    public long ProjectID;
    /// <summary>
    /// FolderID is set together with ProjectID; neither is nullable, so unset ids read as 0.
    /// </summary>
    public long FolderID;
}

internal interface IRecordFactory
{
    PropertyMapper CreatePropertyMapper(PropertyMappingSource source);
    AccessibleProjectsHolder CreateAccessibleProjects(ScanRequest request);
    ProductRecord CreateProductRecord(ModelConfig config);
    FolderContainer CreateFolderContainer(ProjectScopedQuery query);
    LocalizationResource CreateProjectPayload(ProjectIdentityRequest request);
    ViewerRecord CreateViewerRecord(ViewerInfo info);
    LocalPreferences CreateLocalPreferences(WindowInfo info);
    ViewRecord CreateViewRecord(ComponentRecord component);
    ShareRecord CreateShareRecord(ExportRecord export);
    ProjectResult CreateProjectResult(ProjectScopedRequest request);
    ProjectPayload CreateTagRecord(ProjectScopedCommand command);
    CacheEntry CreateCacheEntry(LinkRecord link);
    ModelLink CreateModelLink(SiteConfig config);
    ReportRecord CreateReportRecord(AttachmentRecord attachment);
    EnumResponse CreateProjectBuildingRequest(BuildingModelsRequest request);
    FolderPayload CreateFolderPayload(FolderScopedRequest request);
}
