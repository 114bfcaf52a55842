/// <summary>
/// The project picker as a command opens it.
/// </summary>
internal sealed partial class SessionController
{
    /// <summary>
    /// Opens the project picker on the session (signing in first when needed); the project the
    /// user picks becomes the session's current project. The picker itself chooses, so the session
    /// is resolved without the fallback that asks for a project.
    /// </summary>
    internal static void SelectProject(IClientServiceHost host)
    {
        CreateTool<SessionController>(host, ConfigurableResolver.WithoutFallback)?.TryLoad();
    }
}
