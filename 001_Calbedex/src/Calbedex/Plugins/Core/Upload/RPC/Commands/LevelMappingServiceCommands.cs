/*
 * Drives level mapping over RPC through a LevelMapper. Initialize loads the level data, CanCommit
 * validates an edited list, Commit maps it, and a separate call reapplies earlier mappings. The
 * same PluginWeb_LevelData list type flows out of Initialize and back into CanCommit and Commit.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    using System.Collections.Generic;

    using Calbedex.Plugins.Core.Upload.RPC.Models;

    [RpcCommand]
    internal class LevelMappingServiceCommands : ServiceCommandsBase, ICommitHandler<List<PluginWeb_LevelData>, List<PluginWeb_LevelData>>
    {
        private readonly LevelMapper _instance;

        internal LevelMappingServiceCommands(LevelMapper instance)
        {
            this._instance = instance;
        }

        public override string CommandsNamespace => StringResolver.Resolve(539571396);

        public void Commit(List<PluginWeb_LevelData> obj)
        {
            this._instance.MapLevels(obj);
        }

        /// <summary>
        /// Reverting is done by ReapplyMappings, and its boolean result is passed back to the
        /// caller.
        /// </summary>
        public bool RevertLevelMappingToLastUploadedState()
        {
            return this._instance.ReapplyMappings();
        }

        public bool CanCommit(List<PluginWeb_LevelData> obj)
        {
            return this._instance.ValidateLevels(obj);
        }

        public List<PluginWeb_LevelData> Initialize()
        {
            return this._instance.LoadLevelData();
        }
    }
}
