/*
 * Exposes general property mapping over RPC, forwarding every call to PropertyMappingService with
 * no added logic. It implements IPropertyMapper2 with the same readers as the discipline mapping
 * module. It commits through CommitPropertyMapping, which carries a nameFormatIndex alongside the
 * property changes and mappings.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    [Command]
    class PropertyMappingServiceCommands: CommandModule, IPropertyMapper2
    {
        public override string CommandsNamespace => StringResolver.ResolveString(-1736898345);
        readonly PropertyMappingService _instance;

        internal PropertyMappingServiceCommands(PropertyMappingService instance)
        {
            _instance = instance;
        }

        public List<PluginWeb_File> GetMappingFiles()
        {
            return _instance.GetMappingFiles();
        }

        public List<KeyValueRPC_IDString> GetSourceProperties()
        {
            return _instance.GetSourceProperties();
        }

        /// <summary>
        /// nameFormatIndex is passed on without any check here, so its meaning and valid range are
        /// decided by the service.
        /// </summary>
        public bool CommitPropertyMapping(List<PluginWeb_PropertyChanges> propertyChanges, List<KeyValueRPC_IDString> mappings, int nameFormatIndex)
        {
            return _instance.CommitPropertyMapping(propertyChanges, mappings, nameFormatIndex);
        }

        public List<KeyValueRPC_IDString> GetTargetProperties()
        {
            return _instance.GetTargetProperties();
        }

        /// <summary>
        /// GetSavedMappings and GetSavedUserInputMappings are separate service calls, so the two
        /// lists are fetched independently.
        /// </summary>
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

        public List<KeyValueStringString> GetPropertyValuesOnFiles(List<string> fileGuids, string propertyName, EntityId propertyId)
        {
            return _instance.GetPropertyValuesOnFiles(fileGuids, propertyName, propertyId);
        }
    }
}
