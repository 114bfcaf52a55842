/// <summary>
/// Gives access to the primary repository, project and user services, project events, and
/// per-source repositories.
/// </summary>
public interface IServiceContainer
{
    IProjectRepository GetPrimaryService();
    IProjectService GetProjectService();
    IUserService GetUserService();
    IProjectEvents GetProjectEvents();
    IProjectRepository GetServiceFor(CadSource source, string key);
}
