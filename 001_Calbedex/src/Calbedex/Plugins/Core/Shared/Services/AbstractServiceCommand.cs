/*
 * Keeps the plugin host it was built with and closes the window through that host's context.
 */
namespace Calbedex.Plugins.Core.Shared.Services
{
    abstract class AbstractServiceCommand : ServiceCommandsBase
    {
        /// <summary>
        /// Set only by the constructor and never checked, so a null host surfaces only when
        /// CloseWindow runs.
        /// </summary>
        private readonly PluginBase _host;

        protected AbstractServiceCommand(PluginBase host)
        {
            _host = host;
        }

        public void CloseWindow(bool refreshParent = false)
        {
            _host.GetContext().CloseWindow();
        }
    }
}
