using System.Threading;
using System.Threading.Tasks;

[System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IUpdateClient
{
    UpdateRequest Update(UpdateRequest body);

    Task<UpdateRequest> UpdateAsync(UpdateRequest body, CancellationToken cancellationToken);
}

internal interface IEntityMapper
{
    ProjectUploadSettings MapSummary(SiteRightsState source);

    ProjectAccessList MapDetail(DetailRequest source);

    ProjectContext MapStatus(StatusRequest source);

    FolderListResponse MapProjectGatewayRequest(ProjectGatewayRequest source);

    LanguageTranslation MapSettings(ProjectScopedRequest source);

    PlacementModel MapPlacement(ProjectPayload source);

    ProjectState MapProjectState(ProjectStateRequest source);

    UploadLogRecord MapProjectResponse(ProjectResponse source);

    ProjectManifest MapBuildingInfo(UploadDataRequest source);

    BatchResult MapProjectBatchRequest(ProjectBatchRequest source);

    ProjectInfoRequest MapFileInfo(ProjectInfoQuery source);

    ValidationReport MapModelInfo(DrawingRequest source);

    FlowSettings MapRoomInfo(ProjectContext2 source);

    ElementList MapTarget(LayerRequest source);

    ActionResponse MapBuildingModel(BuildingModelRequest source);

    FolderContents MapFolderRequest(ProjectFolderRequest source);
}
