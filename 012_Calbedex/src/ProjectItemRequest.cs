/// <summary>
/// Project-scoped request accepted by IServiceFactory.CreateK, which returns ProjectRequest2.
/// </summary>
internal sealed class ProjectItemRequest : EntityBase<ProjectContext>
{
    public long ProjectID;
}
