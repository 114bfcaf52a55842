using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Constants;
using System;

namespace Calbedex.Plugins.Core.RPC.Commands
{
    /// <summary>
    /// Session queries answered for the web app under the WEBAPP namespace.
    /// </summary>
    [CollabFeature]
    internal class SessionCommands : CommandModuleBase
    {
        public override string CommandsNamespace => OriginProgram.WEBAPP;

        /// <summary>
        /// Returns the name of the opend project
        /// </summary>
        public string GetProjectName()
        {
            return FeatureFlags.GetCurrentProjectName();
        }

        /// <summary>
        /// Returns the blocked status of the curent project
        /// </summary>
        public bool IsProjectBlocked()
        {
            return FeatureFlags.IsProjectBlocked();
        }

        /// <summary>
        /// Returns the language prefix of the current session, the first iterator is the key, the second is the value.
        /// </summary>
        public KeyValueStringString GetLanguage()
        {
            // Returns a key/value pair rather than a bare string. The key is the setting name and
            // the value is the language.
            return ClientDataProvider.AsTwoItemArray(ClientSettingKey.CurrentLanguage);
        }

        /// <summary>
        /// Returns the email of the logged in user
        /// </summary>
        public string GetUserEmail()
        {
            return FeatureFlags.GetCurrentUserEmail();
        }

        /// <summary>
        /// Returns the full name of the logged in user
        /// </summary>
        public string GetUserFullName()
        {
            return FeatureFlags.GetCurrentUserFullName();
        }

        /// <summary>
        /// Is the current session logged in
        /// </summary>
        public bool IsLoggedIn()
        {
            return FeatureFlags.IsLoggedIn();
        }

        /// <summary>
        /// Check if the given module is permitted by the current session
        /// </summary>
        /// <param name="module"> The module name to check for</param>
        public bool IsModulePermittedForProject(string module)
        {
            // Enum.TryParse is case-sensitive here and also accepts numeric strings. Unknown names
            // give false rather than an error.
            if (Enum.TryParse(module, out CollabFeature moduleType))
                return FeatureFlags.IsModulePermittedForProject(moduleType, false);
            else
                return false;
        }

        /// <summary>
        /// Returns the Matomo config or null if it is disabled
        /// </summary>
        public MatomoConfig GetMatomoConfig()
        {
            // Returns null when analytics is disabled, so callers must handle a null result.
            return MatomoConfig.IsMatomoEnabled() ? MatomoConfig.GetMatomoConfig() : null;
        }
    }
}
