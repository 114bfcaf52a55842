/*
 * Command set under the "Share" namespace with two commands, InitData and Commit, each handed
 * straight to the share host; the base class uses that same host to close windows.
 */
using Calbedex.Plugins.Core.Collab.Infrastructure;

namespace Calbedex.Plugins.Core.Collab.Share.Frontend
{
	[CommandSet]
	internal class CollabShareCommands : AbstractCollabCommands
	{
		private readonly ShareHost _shareHost;

		internal CollabShareCommands(ShareHost host) : base(host)
		{
			_shareHost = host;
		}

		public override string CommandsNamespace => "Share";
		
		// Commands

		private PluginWeb_ShareInitData InitData()
		{
			return _shareHost.GetInitData();
		}

		private PluginWeb_ShareCommitResult Commit()
		{
			return _shareHost.CommitShare();
		}
	}
}
