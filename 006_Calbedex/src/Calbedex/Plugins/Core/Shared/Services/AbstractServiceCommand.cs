namespace Calbedex.Plugins.Core.Shared.Services
{
    /// <summary>
    ///     Represents an abstract service command.
    /// </summary>
    /// <seealso cref="PluginCommandGroup" />
    internal abstract class AbstractServiceCommand : PluginCommandGroup
    {
        private readonly PluginHost _host;

        /// <summary>
        ///     Initializes a new instance of the <see cref="AbstractServiceCommand" /> class.
        /// </summary>
        /// <param name="host">The host.</param>
        protected AbstractServiceCommand(PluginHost host)
        {
            // Kept so later window requests go through the same host.
            this._host = host;
        }

        /// <summary>
        ///     Closes the window.
        /// </summary>
        /// <param name="refreshParent">if set to <c>true</c> refreshes the parent.</param>
        public void CloseWindow(bool refreshParent = false)
        {
            // The refreshParent argument is not read here, so the close request is the same
            // whichever value is passed.
            this._host.GetWindowService().RequestWindowClose();
        }
    }
}
