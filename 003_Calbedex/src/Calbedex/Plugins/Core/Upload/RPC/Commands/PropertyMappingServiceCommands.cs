/*
 * Forwards property mapping RPC calls to IPropertyMappingService, with the same set of queries as
 * the discipline mapping commands. Callers list mapping files and properties, read saved and
 * user-entered mappings, revert, and read property values across files. The one difference is the
 * commit, which takes an extra name format index.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    /// <summary>
    /// RPC commands for the Property Mapping service
    /// Provides an interface for processing incoming RPC commands for the property mapping service.
    /// </summary>
    [ExposedCommands]
    internal class PropertyMappingServiceCommands: CommandBase, IMappingCommands
    {
        #region Internal Methods

        /// <summary>
        /// Service that every command here delegates to; it is set once in the constructor.
        /// </summary>
        private readonly IPropertyMappingService _instance;

        internal PropertyMappingServiceCommands(IPropertyMappingService instance)
        {
            _instance = instance;
        }

        #endregion
        
        #region RPC Commands

        public override string CommandsNamespace { get; } = nameof(DisciplineMappingServiceCommands);

        public List<PluginWeb_File> GetMappingFiles()
        {
            return _instance.GetMappingFiles();
        }

        public List<KeyValueRPC_IDString> GetSourceProperties()
        {
            return _instance.GetSourceProperties();
        }

        /// <summary>
        /// Forwards to the service's CommitDisciplineMapping overload that also takes
        /// nameFormatIndex. The index is passed through without any check here, so its valid range
        /// is whatever the service accepts.
        /// </summary>
        public bool CommitPropertyMapping(List<PluginWeb_PropertyChanges> propertyChanges, List<KeyValueRPC_IDString> mappings, int nameFormatIndex)
        {
            return _instance.CommitDisciplineMapping(propertyChanges, mappings, nameFormatIndex);
        }

        public List<KeyValueRPC_IDString> GetTargetProperties()
        {
            return _instance.GetTargetProperties();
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
        /// Reads the values of one property, identified by both name and EntityId, on the listed
        /// files; results come back as string key/value pairs.
        /// </summary>
        public List<KeyValueStringString> GetPropertyValuesOnFiles(List<string> fileGuids, string propertyName, EntityId propertyId)
        {
            return _instance.GetPropertyValuesOnFiles(fileGuids, propertyName, propertyId);
        }

        #endregion
    }
}
