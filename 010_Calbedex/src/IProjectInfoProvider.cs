/// <summary>
/// Check HasBuilding before calling GetBuilding.
/// </summary>
internal interface IProjectInfoProvider : IFolderLinkProvider
{
    ProjectInfo GetProject();
    BuildingInfo GetBuilding();
    bool HasBuilding();
    long GetProjectId();
}
