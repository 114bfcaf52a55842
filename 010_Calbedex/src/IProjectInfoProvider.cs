/*
 * Supplies a project record, a project id and a building, with HasBuilding testing for one.
 */
using BuildingInfo = FileSource;
internal interface IProjectInfoProvider : IFolderLinkProvider
{
    ExportRecord GetProject();
    BuildingInfo GetBuilding();
    bool HasBuilding();
    long GetProjectId();
}
