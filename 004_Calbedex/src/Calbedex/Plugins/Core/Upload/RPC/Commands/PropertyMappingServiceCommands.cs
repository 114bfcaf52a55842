/*
 * Lets script callers use a property mapping service by forwarding every query and commit to the
 * service injected at construction, returning its results unchanged. The class keeps no state of
 * its own beyond that reference, so any required call order or saved mapping state lives in the
 * wrapped service.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;
using System.Linq;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
	/// <summary>
	/// Wrapper class to be able to use the property mapping service from JavaScript
	/// </summary>
	[CollabFeature]
	internal class PropertyMappingServiceCommands : CommandModuleBase, IPropertyMappingSource
	{
		/// <summary>
		/// Supplied by the constructor and never reassigned; every member forwards to it.
		/// </summary>
		private readonly IPropertyMappingService _instance;

		internal PropertyMappingServiceCommands(IPropertyMappingService instance)
		{
			this._instance = instance;
		}

		public override string CommandsNamespace => "levelMappingServiceCommands";

		/// <inheritdoc/>
		public List<PluginWeb_File> GetMappingFiles()
		{
			return this._instance.GetMappingFiles();
		}

		/// <inheritdoc/>
		public List<KeyValueRpc_IdString> GetSourceProperties()
		{
			return this._instance.GetSourceProperties();
		}

		/// <inheritdoc/>
		public bool CommitPropertyMapping(List<PluginWeb_PropertyChanges> propertyChanges, List<KeyValueRpc_IdString> mappings, int nameFormatIndex)
		{
			// ToList copies the mappings into a new list, so the service works on its own list
			// rather than the caller's; a null mappings list throws before the service is reached.
			return this._instance.CommitPropertyMapping(propertyChanges, mappings.ToList(), nameFormatIndex);
		}

		/// <inheritdoc/>
		public List<KeyValueRpc_IdString> GetTargetProperties()
		{
			return this._instance.GetTargetProperties();
		}

		/// <inheritdoc/>
		public List<KeyValueRpc_IdString> GetSavedMappings()
		{
			return this._instance.GetSavedMappings();
		}

		/// <inheritdoc/>
		public bool RevertMappingToInitialState()
		{
			return this._instance.RevertMappingToInitialState();
		}

		/// <inheritdoc/>
		public List<KeyValueRpc_IdString> GetSavedUserInputMappings()
		{
			return this._instance.GetSavedUserInputMappings();
		}

		/// <inheritdoc/>
		public List<KeyValueStringString> GetPropertyValuesOnFiles(List<string> fileGuids, string propertyName, EntityId propertyId)
		{
			// Passes the file guid list together with both the property name and its id; how they
			// combine to pick values is left to the service.
			return this._instance.GetPropertyValuesOnFiles(fileGuids, propertyName, propertyId);
		}
	}
}
