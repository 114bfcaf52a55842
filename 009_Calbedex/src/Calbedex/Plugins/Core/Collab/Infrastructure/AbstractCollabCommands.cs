/*
 * Base for the collab RPC command sets; both methods act on the shared host and do nothing when it
 * is null.
 */
using Calbedex.Plugins.Core.Collab.SharedModels;
using Calbedex.Plugins.Core.Shared.Models;

namespace Calbedex.Plugins.Core.Collab.Infrastructure
{
	internal abstract class AbstractCollabCommands : PluginCommands
	{
		private readonly CollabPluginBase _host;

		protected AbstractCollabCommands(CollabPluginBase host)
		{
			_host = host;
		}

		/// <summary>
		/// Calls RunInitialization on the host, skipped when there is no host.
		/// </summary>
		public void CloseMainWindow()
		{
			_host?.RunInitialization();
		}

		public void CloseActiveWindow()
		{
			if (_host != null)
			{
				_host.GetCommandRegistry().Start();
			}
		}
	}
}
