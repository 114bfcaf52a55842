/*
 * Adapts an IPropertyMappingService to the shared IMappingCommands RPC surface for property
 * mappings. It supplies files, source keys from GetPropertyKeys, target keys from GetDrawingKeys,
 * saved and empty mappings, and per-file property values. Committing goes through a method of its
 * own that also carries a name format index.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    using System.Collections.Generic;

    using Calbedex.Plugins.Core.RPC;
    using Calbedex.Plugins.Core.Upload.RPC.Models;

    [RpcCommand]
    internal class PropertyMappingServiceCommands : ServiceCommandsBase, IMappingCommands
    {
        private readonly IPropertyMappingService _instance;

        internal PropertyMappingServiceCommands(IPropertyMappingService instance)
        {
            this._instance = instance;
        }

        public override string CommandsNamespace => StringResolver.Resolve(539571396);

        public List<PluginWeb_File> GetMappingFiles()
        {
            return this._instance.GetFiles();
        }

        public List<KeyValueRPC_IDString> GetSourceProperties()
        {
            return this._instance.GetPropertyKeys();
        }

        /// <summary>
        /// nameFormatIndex goes to SaveProperties together with the changes and mappings, and the
        /// boolean result of the save is returned.
        /// </summary>
        public bool CommitPropertyMapping(List<PluginWeb_PropertyChanges> propertyChanges, List<KeyValueRPC_IDString> mappings, int nameFormatIndex)
        {
            return this._instance.SaveProperties(propertyChanges, mappings, nameFormatIndex);
        }

        public List<KeyValueRPC_IDString> GetTargetProperties()
        {
            return this._instance.GetDrawingKeys();
        }

        public List<KeyValueRPC_IDString> GetSavedMappings()
        {
            return this._instance.GetMappings();
        }

        /// <summary>
        /// Reverting is delegated to UploadFiles, and its boolean result is returned as is.
        /// </summary>
        public bool RevertMappingToInitialState()
        {
            return this._instance.UploadFiles();
        }

        /// <summary>
        /// User-input mappings are supplied by GetEmptyMappings.
        /// </summary>
        public List<KeyValueRPC_IDString> GetSavedUserInputMappings()
        {
            return this._instance.GetEmptyMappings();
        }

        public List<KeyValueStringString> GetPropertyValuesOnFiles(List<string> fileGuids, string propertyName, LongKey propertyId)
        {
            return this._instance.GetPropertyValuesOnFiles(fileGuids, propertyName, propertyId);
        }
    }
}
