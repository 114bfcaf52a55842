/*
 * Exposes session queries as commands under a namespace name from StringResolver. They cover the
 * project name and blocked state, language settings, the user's email and full name, login state,
 * module permission and the Matomo config. Most methods forward straight to PluginSession.
 */
using System;

namespace Calbedex.Plugins.Core.RPC.Commands
{
    [Command]
    internal class SessionCommands : CommandModule
    {
        /// <summary>
        /// Expression-bodied, so the name is resolved again each time the property is read.
        /// </summary>
        public override string CommandsNamespace => StringResolver.ResolveString(-1736860149);

        public string GetProjectName()
        {
            return PluginSession.GetSelectionName();
        }

        public bool IsProjectBlocked()
        {
            return PluginSession.IsSelectionWritable();
        }

        public KeyValueStringString GetLanguage()
        {
            return PluginSession.GetKeyValueSettings();
        }

        public string GetUserEmail()
        {
            return PluginSession.GetUserEmail();
        }

        public string GetUserFullName()
        {
            return PluginSession.GetUserFullName();
        }

        public bool IsLoggedIn()
        {
            return PluginSession.IsLoggedIn();
        }

        /// <summary>
        /// An unrecognized or null name is reported as not permitted, and matching is case-sensitive.
        /// </summary>
        public bool IsModulePermittedForProject(string module)
        {
            // A numeric string such as "3" also parses, to the enum value 3 whether or not a
            // member has that value. It is then checked like a named module.
            if (!Enum.TryParse(module, out CADModulesEnum parsedModule))
                return false;
            return PluginSession.RequireCadModule(parsedModule, false);
        }

        public Core.Config.MatomoConfig GetMatomoConfig()
        {
            // When Matomo is disabled the caller receives null rather than a config object, so
            // callers must allow for a null result.
            if (!Core.Config.MatomoConfig.IsMatomoEnabled())
                return null;

            return Core.Config.MatomoConfig.GetMatomoConfig();
        }
    }
}
