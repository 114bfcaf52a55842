/*
 * Exposes session queries as an RPC command set under a namespace name looked up through
 * StringResolver. Each method forwards to SessionManager or the Matomo config and returns the
 * answer unchanged. Module names are parsed before the access check, and a disabled Matomo setup
 * yields null.
 */
using System;

namespace Calbedex.Plugins.Core.RPC.Commands
{
    [RpcCommand]
	internal class SessionCommands : ServiceCommandsBase
	{
		public override string CommandsNamespace
		{
			get
			{
				return StringResolver.Resolve(539599384);
			}
		}
		
		public string GetProjectName()
		{
			return SessionManager.GetCurrentProjectName();
		}
		
		public bool IsProjectBlocked()
		{
			return SessionManager.CanSaveChanges();
		}
		
		public KeyValueStringString GetLanguage()
		{
			return SessionManager.GetKeyValueSettings();
		}
		
		public string GetUserEmail()
		{
			return SessionManager.GetUserEmail();
		}
		
		public string GetUserFullName()
		{
			return SessionManager.GetUserFullName();
		}
		
		public bool IsLoggedIn()
		{
			return SessionManager.IsAuthenticated();
		}
		
		/// <summary>
		/// An unparsable or null module name is reported as not permitted.
		/// </summary>
		public bool IsModulePermittedForProject(string module)
		{
			CADModulesEnum cADModulesEnum;
			// This TryParse overload is case sensitive and also accepts numeric strings, so a
			// number such as "3" parses even when no enum member has that value.
			if (!Enum.TryParse<CADModulesEnum>(module, out cADModulesEnum))
			{
				return false;
			}
			return SessionManager.CheckCadModuleAccess(cADModulesEnum, false);
		}
		
		public Calbedex.Plugins.Core.Config.MatomoConfig GetMatomoConfig()
		{
			// Callers receive null when tracking is disabled, so they must check for null before
			// reading the config.
			if (!Calbedex.Plugins.Core.Config.MatomoConfig.IsMatomoEnabled())
			{
				return null;
			}
			return Calbedex.Plugins.Core.Config.MatomoConfig.GetMatomoConfig();
		}
	}
}
