/*
 * Keeps the owning panel so that subclasses can dismiss it or close its window. Each call does
 * nothing when the host is null.
 */
namespace Calbedex.Plugins.Core.Collab.Infrastructure;

internal abstract class AbstractCollabCommands : CommandModuleBase
{
    private readonly CollabPanelBase? _host;

    protected AbstractCollabCommands(CollabPanelBase host) => _host = host;

    public void CloseMainWindow() => _host?.Dismiss();
    public void CloseActiveWindow() => _host?.GetAssociatedWindow().Close();
}
