/*
 * Base command set that keeps the window host passed to its constructor and lets derived commands
 * close the window through that host's WebHost.
 */
namespace Calbedex.Plugins.Core.Shared.Services
{
    internal abstract class AbstractServiceCommand : ModuleCommandSet
    {
        private readonly IWindowHost _host;

        protected AbstractServiceCommand(IWindowHost host)
        {
            _host = host;
        }

        /// <summary>
        ///     Close the window hosted by the CalbedexWebViewHost.
        /// </summary>
        public void CloseWindow(bool refreshParent = false)
        {
            _host.WebHost().CloseWindow();
        }

    }
}
