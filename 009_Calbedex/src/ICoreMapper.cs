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
    ProjectUploadSettings ConvertToRecord1(SiteRightsRecord source);
    ProjectAccessList ConvertToRecord2(ProjectRequest5 source);
    ProjectHolder ConvertToRecord3(ProfileRequest source);
    FolderTree ConvertToRecord4(ProjectRequest2 source);
    LanguageSettings ConvertToRecord5(SitePayload source);
    ProjectKey ConvertToRecord6(ProjectRecord source);
    UserPreferences ConvertToRecord7(LevelRequest source);
    UploadLogEntry ConvertToRecord8(ProjectNotice source);
    UploadSubmission ConvertToRecord9(UploadDataRequest source);
    ReportRecord ConvertToRecord10(ReportRequest source);
    ProjectContext ConvertToRecord11(ProjectRequest4 source);
    ValidationReport ConvertToRecord12(ProjectRecord2 source);
    FlowSettings ConvertToRecord13(ProjectHolder2 source);
    ValidationCollector ConvertToRecord14(ViewRequest source);
    ResponseContext ConvertToRecord15(BuildingModelRequest source);
    DrawingRecord ConvertToRecord16(ProjectFolderRequest source);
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
