using System.Collections.Generic;

internal sealed class FolderTree : FileOperationResult
{
    public List<global::FolderNode> Folders;
}
internal sealed class ProjectAccessList : FileOperationResult
{
    public List<UserAccount> AccessibleProjects;
}
internal interface ICoreMapper
{
    ProjectUploadSettings GetUploadSettings(SiteRightsRecord source);
    ProjectAccessList GetAccessibleProjects(ProjectRequest5 source);
    ProjectHolder GetProfileProject(ProfileRequest source);
    FolderTree GetFolders(ProjectRequest2 source);
    LanguageSettings GetLanguageSettings(SitePayload source);
    ProjectKey SendDrawings(ProjectRecord source);
    UserPreferences GetUserPreferences(LevelRequest source);
    UploadLogEntry CreateUploadLog(ProjectNotice source);
    UploadSubmission GetUploadData(UploadDataRequest source);
    ReportRecord SendReport(ReportRequest source);
    ProjectContext GetProject(ProjectRequest4 source);
    ValidationReport ValidateUploadFiles(ProjectRecord2 source);
    FlowSettings GetFlowSettings(ProjectHolder2 source);
    ValidationCollector GetUploadStatuses(ViewRequest source);
    ResponseContext SendBuildingModelIds(BuildingModelRequest source);
    DrawingRecord GetFolderFiles(ProjectFolderRequest source);
}
internal sealed class ProjectRequest4 : EntityBase<ProjectContext>
{
    public long ProjectID;
}
internal sealed class BuildingModelRequest: EntityBase<ResponseContext>
{
    public long ProjectID;
    public List<long> BuildingModelIds;
}
