/*
 * Gives callers host operations under the CollabSharedModels namespace: the local file list, where
 * a failure is logged and replaced by an empty list, and opening the download window.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Collab.Infrastructure;

namespace Calbedex.Plugins.Core.Collab.SharedModels.Frontend
{
	[CommandSet]
	internal class CollabSharedModelsCommands : AbstractCollabCommands
	{
		internal CollabSharedModelsCommands(CollabHost host) : base(host)
		{
			this._host = host;
		}

		public override string CommandsNamespace
		{
			get
			{
				return "CollabSharedModels";
			}
		}

		public List<PluginWeb_LinkedFile> GetAllLocalFiles()
		{
			ServiceResult<List<PluginWeb_LinkedFile>> allLocalFiles = this._host.GetAllLocalFiles();
			bool flag = !allLocalFiles.IsSuccess();
			if (flag)
			{
				ErrorLogger.Log(allLocalFiles.Message, null);
			}
			// If the result failed, the caller gets an empty list, so it cannot tell a failure
			// from having no local files.
			bool flag2 = !allLocalFiles.IsSuccess();
			List<PluginWeb_LinkedFile> result;
			if (flag2)
			{
				result = new List<PluginWeb_LinkedFile>();
			}
			else
			{
				result = allLocalFiles.GetData();
			}
			return result;
		}
		
		public void OpenDownloadWindow()
		{
			// The host call goes through UiInvoker instead of being made directly. The delegate
			// ignores its object argument, and null is passed for it.
			UiInvoker.Invoke(delegate(object _)
			{
				this._host.OpenDownloadWindow();
			}, null);
		}

		private readonly CollabHost _host;
	}
}
