/// <summary>
/// Typed request-to-response factory: each Create method takes one request type and returns one
/// response type. For BuildingModelRequest and FolderRequest, the returned type equals the generic
/// argument of their base class.
/// </summary>
internal interface IServiceFactory
{
    ResponseA CreateA(RequestA request);
    UserProjects CreateB(UserProjectsRequest request);
    ResponseC CreateC(RequestC request);
    FolderListing CreateD(BuildingRequest request);
    LanguageSettings CreateE(ProjectRequest request);
    ResponseF CreateF(RequestF request);
    ProjectSettings CreateG(ProjectSettingsRequest request);
    ResponseH CreateH(RequestH request);
    ResponseI CreateI(RequestI request);
    ProjectResponse CreateJ(ProjectRequestBase request);
    ProjectRequest2 CreateK(ProjectItemRequest request);
    ResponseL CreateL(RequestL request);
    ResponseM CreateM(RequestM request);
    ResponseN CreateN(RequestN request);
    ResponseEnvelope CreateO(BuildingModelRequest request);
    FolderResponse CreateP(FolderRequest request);
}
