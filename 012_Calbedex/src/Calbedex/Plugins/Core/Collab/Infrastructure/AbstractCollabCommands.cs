/*
 * Base for collab command sets, providing commands that close either the main window or the active
 * window of the context passed in.
 */
namespace Calbedex.Plugins.Core.Collab.Infrastructure
{
	internal abstract class AbstractCollabCommands : CommandBase
	{
		private readonly CommandContext _host;

		protected AbstractCollabCommands(CommandContext host)
		{
			_host = host;
		}

		public void CloseMainWindow()
		{
			_host?.CloseMainWindow();
		}

		public void CloseActiveWindow()
		{
			_host?.GetActiveWindow().Close();
		}
	}
}
