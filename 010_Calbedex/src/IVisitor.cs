/// <summary>
/// Double dispatch over request types: each request class has its own Visit overload returning a
/// fixed response type, so a new request kind needs a new overload here and in every implementing
/// class. Names do not always pair up, for example ProjectRequest yields LanguageEntry and
/// ProjectModelsRequest yields CommandResponse.
/// </summary>
internal interface IVisitor
{
    AccountResponse Visit(AccountRequest request);
    UserProjectsResponse Visit(UserProjectsRequest request);
    SettingsResponse Visit(SettingsRequest request);
    FolderListResponse Visit(FolderProjectRequest request);
    LanguageEntry Visit(ProjectRequest request);
    BuildingResponse Visit(BuildingRequest request);
    ProjectHistory Visit(ProjectHistoryRequest request);
    FileResponse Visit(FileRequest request);
    FilesResponse Visit(FilesRequest request);
    ProjectRecordResponse Visit(ProjectRecord request);
    ProjectResponse Visit(ProjectScopedRequest request);
    ModelResponse Visit(ModelRequest request);
    LevelsResponse Visit(LevelsRequest request);
    RoomsResponse Visit(RoomsRequest request);
    CommandResponse Visit(ProjectModelsRequest request);
    FolderModelsResponse Visit(FolderModelsRequest request);
}
