/*
 * Lets script callers reach a level mapping service under the "levelMappingServiceCommands"
 * namespace. Each initialize, can-commit, commit and revert call goes unchanged to the service
 * passed in, and its result comes back as is. The class holds no state besides that service
 * reference.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
	/// <summary>
	/// Wrapper class to be able to use the level mapping service from JavaScript
	/// </summary>
	[CollabFeature]
	internal class LevelMappingServiceCommands : CommandModuleBase, ICommitter<List<PluginWeb_LevelMapping>, List<PluginWeb_LevelMapping>>
	{
		private readonly ILevelMappingService _instance;

		internal LevelMappingServiceCommands(ILevelMappingService instance)
		{
			this._instance = instance;
		}

		/// <summary>
		/// Name under which these commands are exposed to script callers.
		/// </summary>
		public override string CommandsNamespace => "levelMappingServiceCommands";

		/// <inheritdoc/>
		public void Commit(List<PluginWeb_LevelMapping> obj)
		{
			this._instance.Commit(obj);
		}

		/// <inheritdoc/>
		public bool RevertLevelMappingToLastUploadedState()
		{
			return this._instance.RevertLevelMappingToLastUploadedState();
		}

		/// <inheritdoc/>
		public bool CanCommit(List<PluginWeb_LevelMapping> obj)
		{
			return this._instance.CanCommit(obj);
		}

		/// <inheritdoc/>
		public List<PluginWeb_LevelMapping> Initialize()
		{
			return this._instance.Initialize();
		}
	}
}
