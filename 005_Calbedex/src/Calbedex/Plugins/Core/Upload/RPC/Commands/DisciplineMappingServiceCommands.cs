/*
 * Exposes discipline property mapping to the frontend as an IPropertyMappingService, forwarding
 * each call to an IDisciplineMappingService. The frontend can read mapping files, the source and
 * target property lists, saved and user-input mappings, and property values on given files. It can
 * also commit property changes together with mappings, or revert the mapping to its initial state.
 * Both writes return the service's bool result unchanged.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    using System.Collections.Generic;
    using Client.Shared.Models;
    using Models;

    [Frontend]
    internal class DisciplineMappingServiceCommands : CommandModule, IPropertyMappingService
    {
        private readonly IDisciplineMappingService _instance;

        internal DisciplineMappingServiceCommands(IDisciplineMappingService instance)
        {
            this._instance = instance;
        }

        /// <inheritdoc/>
        public override string CommandsNamespace => "disciplineMappingServiceCommands";

        /// <inheritdoc/>
        public List<PluginWeb_File> GetMappingFiles()
        {
            // Only files the service matches by its mapping file naming convention are returned.
            return this._instance.GetFileObjectsWithMappingFileNamingConvention();
        }

        /// <inheritdoc/>
        public List<KeyValueRpc_IdString> GetSourceProperties()
        {
            // Source properties come from a static member of the interface, not from the injected
            // instance, so they do not depend on which service was supplied.
            return IDisciplineMappingService.GetSourceProperties();
        }

        /// <inheritdoc/>
        public List<KeyValueRpc_IdString> GetTargetProperties()
        {
            return this._instance.GetTargetProperties();
        }

        /// <inheritdoc/>
        public bool CommitDisciplineMapping(List<PluginWeb_PropertyChanges> propertyChanges, List<KeyValueRpc_IdString> mappings)
        {
            return this._instance.DoFileMapping(propertyChanges, mappings);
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

        /// <inheritdoc />
        public List<KeyValueStringString> GetPropertyValuesOnFiles(List<string> fileGuids, string propertyName, EntityId propertyId)
        {
            return this._instance.GetPropertyValuesOnFiles(fileGuids, propertyName, propertyId);
        }
    }
}
