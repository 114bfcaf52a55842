/*
 * Exposes level-creation operations under the "LevelCreationService" command namespace by
 * forwarding each call to one LevelCreationUploader. Initialize returns the same list type that
 * CanCommit and Commit accept.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    [CommandGroup]
    internal class LevelCreationServiceCommands : CommandModule, ITransactionStep<List<PluginWeb_LevelCreation>, List<PluginWeb_LevelCreation>>
    {
        private readonly LevelCreationUploader _instance;
        internal LevelCreationServiceCommands(LevelCreationUploader instance)
        {
            _instance = instance;
        }
        public override string CommandsNamespace => "LevelCreationService";
        public void Commit(List<PluginWeb_LevelCreation> obj)
        {
            _instance.ApplySelection(obj);
        }
        /// <summary>
        /// The revert is carried out by deselecting everything in the uploader, and its boolean
        /// result is returned unchanged.
        /// </summary>
        public bool RevertLevelCreationToLastUploadedState()
        {
            return _instance.DeselectAll();
        }
        public bool CanCommit(List<PluginWeb_LevelCreation> obj)
        {
            return _instance.ValidateLevels(obj);
        }
        public List<PluginWeb_LevelCreation> Initialize()
        {
            return _instance.GetLevelCreations();
        }
    }
}
