/// <summary>
/// Sixteen conversions, each from one model type to another, named per element or request kind such
/// as plan, wall, roof, pipe, project and folder request. Go by the signatures, not the names:
/// ConvertSection returns UserProjects, ConvertWall returns ProjectStatus and ConvertPipe returns
/// ResponseWrapper.
/// </summary>
internal interface IModelConverter
{
    fw ConvertPlan(bou p0);

    UserProjects ConvertSection(ja p0);

    bzl ConvertElevation(aui p0);

    bzy ConvertRoom(bvs p0);

    buh ConvertDoor(bnb p0);

    og ConvertWindow(bgw p0);

    ProjectStatus ConvertWall(aag p0);

    axf ConvertFloor(ahr p0);

    byv ConvertColumn(xt p0);

    alv ConvertProjectRequest(ProjectRequest p0);

    ProjectResponse ConvertProject(bxi p0);

    biq ConvertStair(azp p0);

    azf ConvertRoof(bev p0);

    ij ConvertCeiling(arl p0);

    ResponseWrapper ConvertPipe(brd p0);

    bge ConvertFolderRequest(FolderRequest p0);
}
