/*
 * Exposes the discipline mapping service to RPC callers. Each public method passes its arguments
 * unchanged to the IDisciplineMappingService given to the constructor and returns that service's
 * result, so all mapping state and rules live in the service. Callers can list mapping files and
 * source or target properties, read saved and user-entered mappings, commit property changes with
 * mappings, revert to the initial state, and read property values across files.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    /// <summary>
    /// RPC commands for the Discipline Mapping service
    /// Provides an interface for processing incoming RPC commands for the discipline mapping service.
    /// </summary>
    [ExposedCommands]
    internal class DisciplineMappingServiceCommands: CommandBase, IMappingCommands
    {
        #region Internal Methods

        /// <summary>
        /// Service that every command delegates to; it is set once in the constructor and cannot be
        /// replaced afterwards.
        /// </summary>
        private readonly IDisciplineMappingService _instance;

        internal DisciplineMappingServiceCommands(IDisciplineMappingService instance)
        {
            _instance = instance;
        }

        #endregion
        
        #region RPC Commands

        /// <summary>
        /// Group name for these commands, derived from the class name so it follows a rename.
        /// </summary>
        public override string CommandsNamespace { get; } = nameof(DisciplineMappingServiceCommands);

        public List<PluginWeb_File> GetMappingFiles()
        {
            return _instance.GetMappingFiles();
        }

        public List<KeyValueRPC_IDString> GetSourceProperties()
        {
            return _instance.GetSourceProperties();
        }

        public List<KeyValueRPC_IDString> GetTargetProperties()
        {
            return _instance.GetTargetProperties();
        }

        /// <summary>
        /// Sends the per-property changes and the source-to-target mapping pairs to the service in
        /// one call; the bool is the service's result, returned unchanged.
        /// </summary>
        public bool CommitDisciplineMapping(List<PluginWeb_PropertyChanges> propertyChanges, List<KeyValueRPC_IDString> mappings)
        {
            return _instance.CommitDisciplineMapping(propertyChanges, mappings);
        }

        public List<KeyValueRPC_IDString> GetSavedMappings()
        {
            return _instance.GetSavedMappings();
        }

        public bool RevertMappingToInitialState()
        {
            return _instance.RevertMappingToInitialState();
        }

        public List<KeyValueRPC_IDString> GetSavedUserInputMappings()
        {
            return _instance.GetSavedUserInputMappings();
        }

        /// <summary>
        /// Reads the values of one property, given by both its name and its EntityId, on the files
        /// whose GUIDs are listed.
        /// </summary>
        public List<KeyValueStringString> GetPropertyValuesOnFiles(List<string> fileGuids, string propertyName, EntityId propertyId)
        {
            return _instance.GetPropertyValuesOnFiles(fileGuids, propertyName, propertyId);
        }
        #endregion
    }
}
