/*
 * Provides level mapping commands whose calls all go to the CommandBuilder the module was built
 * with. The commit payload and the Initialize result are both lists of PluginWeb_LevelData, so the
 * list a client receives has the same shape that CanCommit and Commit accept.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    [Command]
    class LevelMappingServiceCommands : CommandModule, ICommitHandler<List<PluginWeb_LevelData>, List<PluginWeb_LevelData>>
    {
        public override string CommandsNamespace => StringResolver.ResolveString(-1736898345);
        readonly CommandBuilder _instance;

        internal LevelMappingServiceCommands(CommandBuilder instance)
        {
            _instance = instance;
        }

        public void Commit(List<PluginWeb_LevelData> obj)
        {
            _instance.Commit(obj);
        }

        /// <summary>
        /// This method sits outside the commit-handler contract and returns the bool from
        /// CommandBuilder unchanged.
        /// </summary>
        public bool RevertLevelMappingToLastUploadedState()
        {
            return _instance.RevertLevelMappingToLastUploadedState();
        }

        public bool CanCommit(List<PluginWeb_LevelData> obj)
        {
            return _instance.CanCommit(obj);
        }

        public List<PluginWeb_LevelData> Initialize()
        {
            return _instance.Initialize();
        }
    }
}
