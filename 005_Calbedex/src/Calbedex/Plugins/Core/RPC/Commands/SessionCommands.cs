/*
 * Answers read-only session queries from the frontend under the "calbedex.session" command
 * namespace. Most methods forward to SessionContext, while the language and Matomo queries use
 * LanguageResolver and MatomoConfig.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Config;

namespace Calbedex.Plugins.Core.RPC.Commands
{
    [Frontend]
    internal class SessionCommands : CommandModule
    {
        public override string CommandsNamespace => "calbedex.session";

        public string GetProjectName()
        {
            return SessionContext.GetProjectName();
        }

        public bool IsProjectBlocked()
        {
            return SessionContext.IsProjectBlocked();
        }

        public KeyValueStringString GetLanguage()
        {
            return LanguageResolver.ToKeyValue(LanguageCodes.Current);
        }

        public string GetUserEmail()
        {
            return SessionContext.GetUserEmail();
        }

        public string GetUserFullName()
        {
            return SessionContext.GetUserFullName();
        }

        public bool IsLoggedIn()
        {
            return SessionContext.IsLoggedIn();
        }

        public bool IsModulePermittedForProject(string module)
        {
            // If the module string doesn't parse, the module is reported as not permitted.
            ModuleFeature administrationPermissionModule;
            // Enum.TryParse is case-sensitive here and also accepts numeric strings, so "3" parses
            // even if no ModuleFeature member has that value.
            bool parseSuccess = System.Enum.TryParse(module, out administrationPermissionModule);
            if (!parseSuccess)
                return false;
            ModuleFeature moduleToCheck = administrationPermissionModule;
            return SessionContext.IsModulePermittedForProject(moduleToCheck, false);
        }

        public MatomoConfig GetMatomoConfig()
        {
            // When Matomo is disabled the caller receives null, and none of the individual
            // settings are read.
            if(!MatomoConfig.IsMatomoEnabled())
                return null;
            return MatomoConfig.GetMatomoConfig();
        }
    }
}
