/*
 * Adapts DisciplineUploadService to the shared IMappingCommands RPC surface. A mapping screen can
 * list drawing files, source and target key-value options, saved and user-input mappings, and
 * per-file property values, then commit or revert discipline mappings. Each method forwards to a
 * differently named service method, so pairing the names is the only logic here.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    using System.Collections.Generic;

    using Calbedex.Plugins.Core.RPC;
    using Calbedex.Plugins.Core.Upload.RPC.Models;

    [RpcCommand]
    internal class DisciplineMappingServiceCommands : ServiceCommandsBase, IMappingCommands
    {
        private readonly DisciplineUploadService _instance;

        internal DisciplineMappingServiceCommands(DisciplineUploadService instance)
        {
            this._instance = instance;
        }

        /// <summary>
        /// Passes the same key as the level, local-file and property mapping commands.
        /// </summary>
        public override string CommandsNamespace => StringResolver.Resolve(539571396);

        public List<PluginWeb_File> GetMappingFiles()
        {
            return this._instance.GetDrawingFiles();
        }

        public List<KeyValueRPC_IDString> GetSourceProperties()
        {
            return this._instance.GetDefaultKeyValues();
        }

        public List<KeyValueRPC_IDString> GetTargetProperties()
        {
            return this._instance.GetCodeOptions();
        }

        /// <summary>
        /// Unlike the property mapping commit, this takes no name format index; the service's
        /// boolean result is returned unchanged.
        /// </summary>
        public bool CommitDisciplineMapping(List<PluginWeb_PropertyChanges> propertyChanges, List<KeyValueRPC_IDString> mappings)
        {
            return this._instance.CommitDisciplineMapping(propertyChanges, mappings);
        }

        public List<KeyValueRPC_IDString> GetSavedMappings()
        {
            return this._instance.GetDisciplineKeyValues();
        }

        /// <summary>
        /// Reverting is carried out by SaveDisciplineSelection, and its boolean result goes back to
        /// the caller.
        /// </summary>
        public bool RevertMappingToInitialState()
        {
            return this._instance.SaveDisciplineSelection();
        }

        public List<KeyValueRPC_IDString> GetSavedUserInputMappings()
        {
            return this._instance.GetConstantKeyValues();
        }

        /// <summary>
        /// The file GUIDs, property name and LongKey id are passed through as given.
        /// </summary>
        public List<KeyValueStringString> GetPropertyValuesOnFiles(List<string> fileGuids, string propertyName, LongKey propertyId)
        {
            return this._instance.GetPropertyValuesOnFiles(fileGuids, propertyName, propertyId);
        }
    }
}
