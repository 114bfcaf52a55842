/*
 * Base for command modules that keep their plugin host so derived commands can close the host's
 * command window.
 */
namespace Calbedex.Plugins.Core.Shared.Services
{
    abstract class AbstractServiceCommand : CommandModule
    {
        private readonly PluginBase _host;
        protected AbstractServiceCommand(PluginBase host)
        {
            _host = host;
        }

        public void CloseWindow(bool refreshParent = false)
        {
            _host.GetFactory().CloseCommandWindow();
        }
    }
}
