/*
 * Base class for service commands: it keeps the host passed at construction and closes that host's
 * window when asked.
 */
namespace Calbedex.Plugins.Core.Shared.Services {
    internal abstract class AbstractServiceCommand : CommandModuleBase {
        readonly IServiceHost _host;

        protected AbstractServiceCommand(IServiceHost host) {
            _host = host;
        }

        public void CloseWindow(bool refreshParent = false) {
            _host.GetWindow().Close();
        }
    }
}
