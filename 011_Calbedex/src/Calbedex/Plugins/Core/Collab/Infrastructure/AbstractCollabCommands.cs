/*
 * Base for collab command groups; it keeps the host and offers two window-closing commands.
 */
namespace Calbedex.Plugins.Core.Collab.Infrastructure
{
    internal abstract class AbstractCollabCommands : RpcCommandGroup
    {
        private readonly CollabHost _host;

        protected AbstractCollabCommands(CollabHost host)
        {
            this._host = host;
        }

        public void CloseMainWindow()
        {
            // Does nothing when no host was given.
            this._host?.CloseMainWindow();
        }

        public void CloseActiveWindow()
        {
            // Only the host is checked for null here, not the window manager it returns.
            if (this._host is { })
            {
                this._host.GetWindowManager().CloseActiveWindow();
            }
        }
    }
}
