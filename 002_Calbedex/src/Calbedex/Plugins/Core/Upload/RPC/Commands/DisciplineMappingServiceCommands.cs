/*
 * Exposes discipline property mapping over RPC by forwarding each call to
 * DisciplineMappingService, with arguments and results unchanged. It implements IPropertyMapper2
 * with the same reader methods as the property mapping module. Its commit entry point is
 * CommitDisciplineMapping, which takes property changes plus source-to-target mappings and reports
 * the outcome as a bool.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    [Command]
    class DisciplineMappingServiceCommands: CommandModule, IPropertyMapper2
    {
        public override string CommandsNamespace => StringResolver.ResolveString(-1736898345);

        readonly DisciplineMappingService _instance;
        
        internal DisciplineMappingServiceCommands(DisciplineMappingService instance)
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

        public List<KeyValueRPC_IDString> GetTargetProperties()
        {
            return _instance.GetTargetProperties();
        }

        /// <summary>
        /// The result is whatever the service returns. This layer does not check either list before
        /// handing both over.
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
        /// fileGuids selects which files are read, and both the property name and its EntityId are
        /// passed through. Each result entry pairs a string key with a string value.
        /// </summary>
        public List<KeyValueStringString> GetPropertyValuesOnFiles(List<string> fileGuids, string propertyName, EntityId propertyId)
        {
            return _instance.GetPropertyValuesOnFiles(fileGuids, propertyName, propertyId);
        }
    }
}
