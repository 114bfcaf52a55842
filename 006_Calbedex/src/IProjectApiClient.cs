/// <summary>
/// Declares one fetch per server resource, each taking its own query or request object and
/// returning a matching result type. The request classes deriving from EntityBase name their result
/// type as the generic argument, such as FolderFilesRequest with FolderFilesResult, which matches
/// the return type of FetchFolderFiles.
/// </summary>
internal interface IProjectApiClient
{
    SettingsResult FetchConfiguration(SettingsQuery query);
    AccessibleProjectList FetchAccessibleProjects(AccessQuery query);
    ProjectDetailsResult FetchProjectDetails(ProjectQuery query);
    FolderListResponse FetchProjectFolders(ProjectFoldersRequest request);
    LocalizationBundle FetchTranslations(TranslationsRequest request);
    FileListResult FetchFileList(FileListQuery query);
    UserPreferences FetchUserSettings(UserSettingsQuery query);
    SyncStateResult FetchSyncState(SyncStateQuery query);
    LicenseResult FetchLicense(LicenseQuery query);
    ProjectModelsResult FetchProjectModels(ModelsRequest request);
    ProjectResponse FetchProject(ProjectRequest request);
    CommentsResult FetchComments(CommentsQuery query);
    RolesResult FetchUserRoles(RolesQuery query);
    PluginsResult FetchPlugins(PluginsQuery query);
    BuildingModelSetResult FetchBuildingModelSets(BuildingModelsRequest request);
    FolderFilesResult FetchFolderFiles(FolderFilesRequest request);
}
