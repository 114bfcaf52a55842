/*
 * Base for service commands that keep a ServiceHost and can close and dispose that host's window.
 */
namespace Calbedex.Plugins.Core.Shared.Services
{
    internal abstract class AbstractServiceCommand : CommandBase
    {
        private readonly ServiceHost _host;

        protected AbstractServiceCommand(ServiceHost host)
        {
            _host = host;
        }

        public void CloseWindow(bool refreshParent = false)
        {
            _host.GetWindow().CloseAndDispose();
        }
    }
}
