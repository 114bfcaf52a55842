/*
 * Exposes a LocalFileMappingService to the JavaScript bridge. GenerateJsBridge marks the class for
 * the bridge framework. Each public method forwards directly to the wrapped service and returns
 * its result unchanged.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using BridgeMicroframework;
using Calbedex.Plugins.Core.Upload.Internal.RPC;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    [GenerateJsBridge]
    internal class LocalFileMappingServiceCommands : JsBridgeCommandsBase, IJsBridgeCommands<List<PluginWeb_LocalFileMappingData>, List<PluginWeb_LocalFileMappingData>>
    {
        /// <summary>
        /// Every command below delegates to this one service instance, supplied by the constructor.
        /// </summary>
        private readonly LocalFileMappingService _instance;

        internal LocalFileMappingServiceCommands(LocalFileMappingService instance)
        {
            _instance = instance;
        }

        /// <summary>
        /// Uses the service class name as the namespace that groups these commands on the bridge
        /// side.
        /// </summary>
        public override string CommandsNamespace => nameof(LocalFileMappingService);

        public List<PluginWeb_LocalFileMappingData> Initialize() => _instance.Initialize();

        public bool CanCommit(List<PluginWeb_LocalFileMappingData> commitFiles) => _instance.CanCommit(commitFiles);

        public void Commit(List<PluginWeb_LocalFileMappingData> commitFiles) => _instance.Commit(commitFiles);
    }
}
