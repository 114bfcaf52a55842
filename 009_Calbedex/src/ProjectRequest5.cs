/// <summary>
/// Request to the platform's API that is answered with a ProjectAccessList.
/// </summary>
internal sealed class ProjectRequest5 : EntityBase<ProjectAccessList>
{
}
