/*
 * Serves the discipline property-mapping dialog as an IPropertyMappingSource. The methods forward
 * to the discipline mapping service: listing mapping files, source and target properties, saved
 * mappings and user-input mappings, and property values on files. Committing and reverting return
 * the service's bool result to the web side.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload.Dialog.Components.PropertyMapping;
using Calbedex.Plugins.Core.Upload.Dialog.PropertyMapping;
using Calbedex.Plugins.Core.Upload.Dialog.PropertyMapping.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands {
    [CollabFeature]
    internal class DisciplineMappingServiceCommands : CommandModuleBase, IPropertyMappingSource {
        readonly IDisciplineMappingService _instance;

        internal DisciplineMappingServiceCommands(IDisciplineMappingService instance) {
            _instance = instance;
        }
        public override string CommandsNamespace => "CalbedexWebUpload.RpcCommands";

        public List<PluginWeb_File> GetMappingFiles() {
            return _instance.GetMappingFileList();
        }

        public List<KeyValueRpc_IdString> GetSourceProperties() {
            // Source properties come from a static member of the interface rather than from the
            // injected instance, so they do not depend on that instance's state.
            return IDisciplineMappingService.GetAllAttributesNamesWithIdString();
        }

        public List<KeyValueRpc_IdString> GetTargetProperties() {
            return _instance.GetAllNonAttributesNamesWithIdString();
        }

        /// <summary>
        /// Both the property changes and the mapping pairs go to the service in one call, which
        /// picks the mapping method and commits. Its bool result is returned unchanged.
        /// </summary>
        public bool CommitDisciplineMapping(List<PluginWeb_PropertyChanges> propertyChanges, List<KeyValueRpc_IdString> mappings) {
            return _instance.GetNewMappingMethodAndCommitMapping(propertyChanges, mappings);
        }

        public List<KeyValueRpc_IdString> GetSavedMappings() {
            return _instance.GetMappingForProperty();
        }

        public bool RevertMappingToInitialState() {
            return _instance.RevertMappingToInitialState();
        }

        public List<KeyValueRpc_IdString> GetSavedUserInputMappings() {
            return _instance.GetUserInputMappings();
        }

        /// <summary>
        /// Reads the values of one property, named and identified by id, across the files given by
        /// their GUIDs.
        /// </summary>
        public List<KeyValueStringString> GetPropertyValuesOnFiles(List<string> fileGuids, string propertyName, EntityId propertyId) {
            return _instance.GetPropertyValuesOnFiles(fileGuids, propertyName, propertyId);
        }
    }
}
