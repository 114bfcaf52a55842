/*
 * Base for collab command groups, holding the host whose dockable pane and active modal dialog the
 * close commands shut.
 */
namespace Calbedex.Plugins.Core.Collab.Infrastructure
{
    abstract class AbstractCollabCommands: PluginCommandGroup
    {
        private readonly ICollabHost _host;

        protected AbstractCollabCommands(ICollabHost host)
        {
            _host = host;
        }

        public void CloseMainWindow()
        {
            // With a null host, both close commands do nothing.
            _host?.CloseDockablePane();
        }

        public void CloseActiveWindow()
        {
            var activeWindow = _host;
            activeWindow?.UiHost.CloseActiveModalDialog();
        }
    }
}
