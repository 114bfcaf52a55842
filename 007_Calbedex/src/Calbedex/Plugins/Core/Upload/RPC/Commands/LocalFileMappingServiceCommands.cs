/*
 * Exposes local file mapping operations to the RPC layer under a namespace taken from
 * WiDAConstants. Every call is forwarded unchanged to the LocalFileMappingViewModel given at
 * construction. Initialize returns the view model's mapping rows, and CanCommit and Commit pass a
 * caller-supplied list back to it. No state is kept beyond that reference.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Mbc.RpcNetCore;
using Mbc.RPCNetCore.Commands;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    [RpcObject]
    internal class LocalFileMappingServiceCommands
        : WebViewCommands, IInitializePage<List<PluginWeb_LocalFileMappingData>, List<PluginWeb_LocalFileMappingData>>
    {
        private readonly LocalFileMappingViewModel _instance;

        internal LocalFileMappingServiceCommands(LocalFileMappingViewModel instance)
        {
            _instance = instance;
        }

        public override string CommandsNamespace => WiDAConstants.LocalFileMappingService_CommandsNamespace;

        public List<PluginWeb_LocalFileMappingData> Initialize()
        {
            return _instance.Initialize();
        }

        /// <summary>
        /// The answer comes entirely from the view model; this class adds no checks, so a null or
        /// empty list reaches it as is.
        /// </summary>
        public bool CanCommit(List<PluginWeb_LocalFileMappingData> commitFiles)
        {
            return _instance.CanCommit(commitFiles);
        }

        public void Commit(List<PluginWeb_LocalFileMappingData> commitFiles)
        {
            _instance.Commit(commitFiles);
        }
    }
}
