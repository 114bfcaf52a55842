/// <summary>
/// Response returned by IServiceFactory.CreateK, holding one ProjectData.
/// </summary>
internal sealed class ProjectRequest2 : ResponseBase
{
    public ProjectData Project;
}
