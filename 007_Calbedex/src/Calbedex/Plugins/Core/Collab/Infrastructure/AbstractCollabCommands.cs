/*
 * Base class for the collab command groups that holds an optional host. Both window methods do
 * nothing when no host was given.
 */
namespace Calbedex.Plugins.Core.Collab.Infrastructure;

internal abstract class AbstractCollabCommands : CommandModule
{
    private readonly UploadPluginBase? _host;

    protected AbstractCollabCommands(UploadPluginBase? host)
    {
        _host = host;
    }

    public void CloseMainWindow()
    {
        _host?.Refresh();
    }

    public void CloseActiveWindow()
    {
        _host?.GetFactory().CloseActiveWindow();
    }
}
