/*
 * Exposes session queries to the RPC client under the namespace taken from the settings constant.
 * Each method forwards to the shared Session instance and returns its answer unchanged, except for
 * module-name parsing and the Matomo check.
 */
using System;

namespace Calbedex.Plugins.Core.RPC.Commands
{
    [ExposedCommands]
    class SessionCommands : CommandBase
    {
        public override string CommandsNamespace
        {
            get { return Settings.RPCSESSIONCOMMANDSCLIENT; }
        }

        public string GetProjectName()
        {
            return Session.Instance.GetProjectName();
        }
        
        public bool IsProjectBlocked()
        {
            return Session.Instance.IsProjectBlocked();
        }

        public KeyValueStringString GetLanguage()
        {
            return Session.Instance.GetLanguage();
        }

        public string GetUserEmail()
        {
            return Session.Instance.GetUserEmail();
        }

        public string GetUserFullName()
        {
            return Session.Instance.GetUserFullName();
        }
        public bool IsLoggedIn()
        {
            return Session.Instance.IsLoggedIn();
        }

        public bool IsModulePermittedForProject(string module)
        {
            CADModulesEnum moduleEnum;
            // This Enum.TryParse overload is case-sensitive, so a name that matches no member,
            // even one differing only in case, returns false without asking the session.
            bool parsingSuccesful = Enum.TryParse(module, out moduleEnum);
            if (!parsingSuccesful)
            {
                return false;
            }
            return Session.Instance.IsModulePermittedForProject(moduleEnum);
        }


        public Calbedex.Plugins.Core.Config.MatomoConfig GetMatomoConfig()
        {
            // When tracking is disabled the caller gets null instead of a config, so clients must
            // handle a null result.
            if (!Calbedex.Plugins.Core.Config.MatomoConfig.IsMatomoEnabled())
            {
                return null;
            }
            return Calbedex.Plugins.Core.Config.MatomoConfig.GetMatomoConfig();
        }
    }
}
