namespace Calbedex.Plugins.Core.Shared.Services
{
    /// <summary>
    /// Base for commands that run against a service host
    /// </summary>
    internal abstract class AbstractServiceCommand : CommandBase
    {
        private readonly IServiceHost _host;

        protected AbstractServiceCommand(IServiceHost host)
        {
            _host = host;
        }

        /// <summary>
        /// Closes whatever window the host currently returns.
        /// </summary>
        public void CloseWindow(bool refreshParent = false)
        {
            _host.GetWindow().Close();
        }
    }
}
