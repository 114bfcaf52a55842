/*
 * Gives collab command modules window-closing commands that forward to the stored host; with a
 * null host both calls do nothing.
 */
namespace Calbedex.Plugins.Core.Collab.Infrastructure
{
    internal abstract class AbstractCollabCommands : CommandModule
    {
        private readonly CollabHost _host;

        protected AbstractCollabCommands(CollabHost host)
        {
            _host = host;
        }

        public void CloseMainWindow()
        {
            _host?.CloseMainWindow();
        }

        public void CloseActiveWindow()
        {
            _host?.Application.CloseActiveWindow();
        }
    }
}
