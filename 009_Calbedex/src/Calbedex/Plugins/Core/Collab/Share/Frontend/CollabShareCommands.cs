/*
 * RPC command set under the "collabShare" namespace. It keeps its share host alongside the base's
 * copy, and both private methods forward straight to it: one for the init data, one to commit the
 * share.
 */
using Calbedex.Plugins.Core.Collab.Infrastructure;
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Collab.Share.Frontend
{
	[RpcCommand]
	internal class CollabShareCommands : AbstractCollabCommands
	{
		private readonly CollabSharePlugin _shareHost;

		public override string CommandsNamespace => "collabShare";

		internal CollabShareCommands(CollabSharePlugin host) : base(host)
		{
			_shareHost = host;
		}

		private PluginWeb_ShareInitData _getStateData()
		{
			return _shareHost.Generate_PluginWeb_ShareInitData();
		}

		private PluginWeb_ShareCommitResult _commit_PluginWeb_ShareCommitData()
		{
			return _shareHost.CommitShare();
		}
	}
}
