namespace Calbedex.Plugins.Core.Shared.Services
{
    /// <summary>
    /// Base class for command modules that need access to the service host
    /// </summary>
    internal abstract class AbstractServiceCommand : CommandModule
    {
        /// <summary>
        /// Host for this instance
        /// </summary>
        private readonly ServiceHost _host;

        /// <summary>Initializes a new instance of the <see cref="AbstractServiceCommand"/> class.</summary>
        /// <param name="host">The host.</param>
        protected AbstractServiceCommand(ServiceHost host)
        {
            // The host must be non-null; CloseWindow dereferences it without a check.
            _host = host;
        }

        /// <summary>
        /// Close the window
        /// </summary>
        public void CloseWindow(bool refreshParent = false)
        {
            // refreshParent is not used, so the parent is never refreshed from here.
            _host.GetWindow().Close();
        }
    }
}
