namespace Calbedex.Plugins.Core.Shared.Services
{
    using System.Windows;

    /// <summary>
    /// Represent a command for an angular service.
    /// </summary>
    internal abstract class AbstractServiceCommand : PluginCommands
    {
        private readonly WebViewPluginBase _host;

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractServiceCommand"/> class.
        /// </summary>
        /// <param name="host">The host service.</param>
        protected AbstractServiceCommand(WebViewPluginBase host)
        {
            _host = host;
        }

        /// <summary>
        /// Causes the service window to close.
        /// </summary>
        /// <param name="refreshParent">Indicates whether the parent window will be refreshed.</param>
        public void CloseWindow(bool refreshParent = false)
        {
            // The refreshParent argument is not used; the frame is closed the same way either way.
            _host.GetCommandRegistry().Start();
        }
    }
}
