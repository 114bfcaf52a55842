namespace Calbedex.Plugins.Core.RPC.Commands
{
    using System;

    using Calbedex.Plugins.Core.Client.Shared.Models;
    using Calbedex.Plugins.Core.Config;

    /// <summary>
    /// Session commands available on the plugin.
    /// </summary>
    [RpcCommand]
    internal class SessionCommands : PluginCommands
    {
        /// <inheritdoc />
        public override string CommandsNamespace => "Calbedex.Plugins.Core.RPC.Commands";

        /// <summary>
        /// Gets the project name.
        /// </summary>
        /// <returns>The current project Name.</returns>
        public string GetProjectName() =>
            StoreProvider.GetProjectName();

        /// <summary>
        /// Returns whether the project is blocked.
        /// </summary>
        /// <returns><c>True</c> if the project is blocked, otherwise <c>false</c>.</returns>
        public bool IsProjectBlocked() =>
            StoreProvider.IsProjectBlocked();

        /// <summary>
        /// Gets the client current language.
        /// </summary>
        /// <returns>The language of the client session.</returns>
        public KeyValueStringString GetLanguage() =>
            SessionHelpers.ToKeyValue(Localizer.CurrentEntry);

        /// <summary>
        /// Gets the current user email.
        /// </summary>
        /// <returns>The current user email.</returns>
        public string GetUserEmail() =>
            StoreProvider.GetUserEmail();

        /// <summary>
        /// Gets the current user full name.
        /// </summary>
        /// <returns>The current user full Name.</returns>
        public string GetUserFullName() =>
            StoreProvider.GetUserFullName();

        /// <summary>
        /// Check if user logged in.
        /// </summary>
        /// <returns>True if logged in and otherwise false.</returns>
        public bool IsLoggedIn() =>
            StoreProvider.IsLoggedIn();

        /// <summary>
        /// Check if a Module is permitted in the Current Project.
        /// </summary>
        /// <param name="module">The name of the module.</param>
        /// <returns>True if module Is permitted otherwise false.</returns>
        public bool IsModulePermittedForProject(string module)
        {
            // An unknown or null name is reported as not permitted.
            if (!Enum.TryParse(module, out PluginFeature enumModule))
                return false;
            // The second argument is passed as false for every module queried from the page.
            return StoreProvider.HasModule(enumModule, false);
        }

        /// <summary>
        /// Gets the Matomo tracking configuration if enabled.
        /// </summary>
        /// <returns>Matomo configuration if enabled otherwise null.</returns>
        public MatomoConfig GetMatomoConfig()
        {
            // Returns null when tracking is disabled, so the page must handle a missing
            // configuration.
            return MatomoConfig.IsMatomoEnabled() ? MatomoConfig.GetMatomoConfig() : null;
        }
    }
}
