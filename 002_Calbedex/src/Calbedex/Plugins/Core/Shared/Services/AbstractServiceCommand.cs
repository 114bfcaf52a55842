/*
 * Base for commands that keep the ServiceHost passed at construction and use it to close the
 * window.
 */
namespace Calbedex.Plugins.Core.Shared.Services
{
    internal abstract class AbstractServiceCommand : CommandModule
    {
        private readonly ServiceHost _host;

        protected AbstractServiceCommand(ServiceHost host)
        {
            _host = host;
        }

        public void CloseWindow(bool refreshParent = false)
        {
            _host.WriteResultTo().Close();
        }
    }
}
