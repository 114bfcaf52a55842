/*
 * Exposes a LevelCreationService as a command group and commit handler, forwarding every call to
 * the injected service. The handler's data and context types are both lists of level-creation
 * entries, so Initialize returns the same shape that CanCommit and Commit accept.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    [PluginComponent]
    internal class LevelCreationServiceCommands : PluginCommandGroup, ICommitHandler<List<PluginWeb_LevelCreation>, List<PluginWeb_LevelCreation>>
    {
        private readonly LevelCreationService _instance;

        internal LevelCreationServiceCommands(LevelCreationService instance)
        {
            _instance = instance;
        }

        public override string CommandsNamespace => ResourceStrings.Get(-1597495977);

        public void Commit(List<PluginWeb_LevelCreation> obj)
        {
            _instance.Commit(obj);
        }

        /// <summary>
        /// The service's result is returned unchanged; this class keeps no state of its own to
        /// reset.
        /// </summary>
        public bool RevertLevelCreationToLastUploadedState()
        {
            return _instance.RevertLevelCreationToLastUploadedState();
        }

        public bool CanCommit(List<PluginWeb_LevelCreation> obj)
        {
            return _instance.CanCommit(obj);
        }

        public List<PluginWeb_LevelCreation> Initialize()
        {
            return _instance.Initialize();
        }
    }
}
