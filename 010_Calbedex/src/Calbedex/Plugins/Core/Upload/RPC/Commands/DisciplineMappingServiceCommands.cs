using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    /// <summary>
    /// Exposes discipline mapping to the page, with each call forwarded to the service.
    /// </summary>
    [ExportedCommands]
    internal class DisciplineMappingServiceCommands : ModuleCommandSet, IMappingSource
    {
        private readonly IDisciplineMappingService _instance;

        internal DisciplineMappingServiceCommands(IDisciplineMappingService instance)
        {
            _instance = instance;
        }

        public override string CommandsNamespace => nameof(DisciplineMappingServiceCommands);

        public List<PluginWeb_File> GetMappingFiles()
        {
            return _instance.GetMappingFiles();
        }

        public List<KeyValueRpc_IdString> GetSourceProperties()
        {
            // Source properties come from a static member of the interface, not from this
            // instance, so they do not depend on the injected service.
            return IDisciplineMappingService.GetSourceProperties();
        }

        public List<KeyValueRpc_IdString> GetTargetProperties()
        {
            return _instance.GetTargetProperties();
        }

        /// <summary>
        /// The property changes and the key/value mappings are committed together in one call, and
        /// the service's result is returned as is.
        /// </summary>
        public bool CommitDisciplineMapping(List<PluginWeb_PropertyChanges> propertyChanges,
            List<KeyValueRpc_IdString> mappings)
        {
            return _instance.CommitDisciplineMapping(propertyChanges, mappings);
        }

        public List<KeyValueRpc_IdString> GetSavedMappings()
        {
            return _instance.GetSavedMappings();
        }

        /// <summary>
        ///     Re-type all elements previously re-typed by the plugin back to their original type
        /// </summary>
        public bool RevertMappingToInitialState()
        {
            return _instance.RevertMappingToInitialState();
        }

        public List<KeyValueRpc_IdString> GetSavedUserInputMappings()
        {
            return _instance.GetSavedUserInputMappings();
        }

        /// <summary>
        ///     Get the value of a parameter for all elements in the given files provided they fullfills the following criterias:
        ///     1. The element must be element type
        ///     2. The element must be or inherit from mapping category
        ///     3. The element must not be suppressed
        /// </summary>
        /// <param name="fileGuids">guid of the files that must be analyzed</param>
        /// <param name="propertyName">name of the property that must be analyzed</param>
        /// <param name="propertyId">unique id of the property that must be analyzed</param>
        /// <returns>List of elements, parameters and their value</returns>
        public List<KeyValueStringString> GetPropertyValuesOnFiles(List<string> fileGuids, string propertyName,
            BuildingModelId propertyId)
        {
            // Files are named by guid; the property is passed both by name and by id.
            return _instance.GetPropertyValuesOnFiles(fileGuids, propertyName, propertyId);
        }
    }
}
