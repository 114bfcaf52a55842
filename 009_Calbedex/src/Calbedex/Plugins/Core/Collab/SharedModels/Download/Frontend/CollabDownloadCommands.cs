/*
 * RPC command set under the "collabDownload" namespace that forwards requests to a
 * CollabDownloadAdapter. The two list queries turn an invalid result into a logged error and an
 * empty list. The two download commands return the adapter's per-file results directly, with no
 * handling of their own.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Collab.Infrastructure;
using Calbedex.Plugins.Core.Collab.SharedModels;
using Calbedex.Plugins.Core.Collab.SharedModels.Download.Frontend;
using Calbedex.Plugins.Core.Collab.SharedModels.Frontend;
using Calbedex.Plugins.Core.Shared;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Collab.SharedModels.Download.Frontend
{
	[RpcCommand]
	internal class CollabDownloadCommands : AbstractCollabCommands
	{
		private readonly CollabDownloadAdapter _handler;

		public override string CommandsNamespace => "collabDownload";

		/// <summary>
		/// The base class receives the adapter's GetService() result as its host, so the window
		/// commands act on that service.
		/// </summary>
		internal CollabDownloadCommands(CollabDownloadAdapter handler) : base(handler.GetService())
		{
			_handler = handler;
		}

		public List<PluginWeb_UserGroupInfo> GetAllCollabDisciplines()
		{
			Result2<List<PluginWeb_UserGroupInfo>> webClientResult = _handler.GetUserGroups();
			// When the result is invalid, its ValueName is logged and a new empty list is
			// returned, so the caller sees the same answer as for a project with no disciplines.
			if (!webClientResult.CheckValid())
			{
				FileLogger.Error(webClientResult.ValueName, null);
			}
			if (!webClientResult.CheckValid())
			{
				return new List<PluginWeb_UserGroupInfo>();
			}
			// Only reached for a valid result, so RequireValue has a value to return.
			return webClientResult.RequireValue();
		}

		public List<PluginWeb_LinkedFile> GetAllLinkedFiles()
		{
			Result2<List<PluginWeb_LinkedFile>> webClientResult = _handler.GetLinkedFiles();
			// Same handling as for disciplines: an invalid result is logged by its ValueName and
			// becomes an empty list.
			if (!webClientResult.CheckValid())
			{
				FileLogger.Error(webClientResult.ValueName, null);
			}
			if (!webClientResult.CheckValid())
			{
				return new List<PluginWeb_LinkedFile>();
			}
			return webClientResult.RequireValue();
		}

		/// <summary>
		/// Downloads the chosen models where needed and links them, each answered under its id. No
		/// error handling here, so exceptions from the adapter reach the caller.
		/// </summary>
		public Dictionary<Identifier, OperationResult2> DownloadFilesFromProjectFileBrowser(List<Identifier> fileKeys) => _handler.BuildEntryMap(fileKeys);

		/// <summary>
		/// Single-file form of the call above: LookupItem's result is returned as is, and any
		/// exception it throws reaches the caller.
		/// </summary>
		public OperationResult2 DownloadFileFromProjectFileBrowser(Identifier fileKey) => _handler.LookupItem(fileKey);
	}
}
