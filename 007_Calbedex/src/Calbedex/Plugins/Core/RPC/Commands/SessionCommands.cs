/*
 * Exposes session queries to the RPC layer under the Session command namespace. Most calls pass
 * straight through to FeatureFlags, the language service and the analytics config.
 */
using System;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Config;

namespace Calbedex.Plugins.Core.RPC.Commands
{
    [CommandGroup]
    internal class SessionCommands : CommandModule
    {
        public override string CommandsNamespace => Strings.Session;

        public string GetProjectName()
        {
            return FeatureFlags.GetProjectName();
        }

        public bool IsProjectBlocked()
        {
            return FeatureFlags.IsProjectBlocked();
        }

        public KeyValueStringString GetLanguage()
        {
            return LanguageService.GetLanguage(Formatter.CurrentCulture);
        }

        public string GetUserEmail()
        {
            return FeatureFlags.GetUserEmail();
        }

        public string GetUserFullName()
        {
            return FeatureFlags.GetUserFullName();
        }
        
        public bool IsLoggedIn()
        {
            return FeatureFlags.IsLoggedIn();
        }

        public bool IsModulePermittedForProject(string module)
        {
            // Enum.TryParse is case-sensitive here and also accepts numeric strings, so "3" parses
            // even if no member has that value. Unparsable names return false.
            if (Enum.TryParse(module, out ModuleKind m))
            {
                return FeatureFlags.IsModulePermittedForProject(m, false);
            }
            return false;
        }

        public MatomoConfig GetMatomoConfig()
        {
            // Returns null when analytics is disabled instead of an empty config.
            return !MatomoConfig.IsMatomoEnabled() ? null : MatomoConfig.GetMatomoConfig();
        }

    }
}
