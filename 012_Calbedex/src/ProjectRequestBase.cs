/// <summary>
/// The type argument matches the ProjectResponse that IServiceFactory.CreateJ returns.
/// </summary>
internal sealed class ProjectRequestBase : ProjectCommandBase<ProjectResponse>
{
    public long ProjectID;
}
