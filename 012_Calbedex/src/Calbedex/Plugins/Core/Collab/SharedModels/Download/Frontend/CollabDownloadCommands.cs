/*
 * Gives callers the download service's discipline and linked-file queries under the CollabDownload
 * namespace as plain lists. Each method unwraps the ServiceResult: on failure it logs the message
 * through ErrorLogger and returns a new empty list instead of passing the error on.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Collab.Infrastructure;
using Calbedex.Plugins.Core.Collab.SharedModels.Frontend;

namespace Calbedex.Plugins.Core.Collab.SharedModels.Download.Frontend
{
	[CommandSet]
	internal class CollabDownloadCommands : AbstractCollabCommands
	{
		/// <summary>
		/// The base class gets the application from handler.GetApplication(), so handler must be
		/// non-null when this is constructed. The handler is also kept for the query methods.
		/// </summary>
		internal CollabDownloadCommands(CollabDownloadService handler) : base(handler.GetApplication())
		{
			this._handler = handler;
		}

		public override string CommandsNamespace
		{
			get
			{
				return "CollabDownload";
			}
		}

		public List<PluginWeb_UserGroupInfo> GetAllCollabDisciplines()
		{
			ServiceResult<List<PluginWeb_UserGroupInfo>> allCollabDisciplines = this._handler.GetAllCollabDisciplines();
			bool flag = !allCollabDisciplines.IsSuccess();
			if (flag)
			{
				ErrorLogger.Log(allCollabDisciplines.Message, null);
			}
			// IsSuccess is tested a second time to choose the result. A failed call returns a
			// fresh empty list from this branch, never null.
			bool flag2 = !allCollabDisciplines.IsSuccess();
			List<PluginWeb_UserGroupInfo> result;
			if (flag2)
			{
				result = new List<PluginWeb_UserGroupInfo>();
			}
			else
			{
				// On success, whatever GetData returns is passed through unchanged.
				result = allCollabDisciplines.GetData();
			}
			return result;
		}

		public List<PluginWeb_LinkedFile> GetAllLinkedFiles()
		{
			ServiceResult<List<PluginWeb_LinkedFile>> allLinkedFiles = this._handler.GetAllLinkedFiles();
			bool flag = !allLinkedFiles.IsSuccess();
			if (flag)
			{
				ErrorLogger.Log(allLinkedFiles.Message, null);
			}
			bool flag2 = !allLinkedFiles.IsSuccess();
			List<PluginWeb_LinkedFile> result;
			if (flag2)
			{
				result = new List<PluginWeb_LinkedFile>();
			}
			else
			{
				result = allLinkedFiles.GetData();
			}
			return result;
		}

		private readonly CollabDownloadService _handler;
	}
}
