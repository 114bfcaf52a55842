using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    /// <summary>
    /// A collection of JsonRPCService functions in PluginWeb. 
    /// </summary>
    [RpcCommand]
    internal class LocalFileMappingServiceCommands : PluginCommands, ICommittable<List<PluginWeb_LocalFileMappingData>, List<PluginWeb_LocalFileMappingData>>
    {
		/// <summary>
		/// Every command forwards to this instance, so it must be non-null before any RPC call
		/// arrives.
		/// </summary>
		private readonly PluginWeb_LocalFileMappingService _instance;
        /// <summary>
        /// Constructor for local mapping service. 
        /// </summary>
        /// <param name="instance">Instance of an already wrapped class in C#.</param>

        internal LocalFileMappingServiceCommands(PluginWeb_LocalFileMappingService instance)
            => _instance = instance;

        /// <summary>
        /// The command name space from PluginWeb.
        /// </summary>
        public override string CommandsNamespace => "service.localFileMappingService".ToString();

        /// <summary>
        /// Calls GenerateFileManagerModel() in PluginWeb
        /// </summary>
        /// <returns>Information to display in the UI file manager selection table.</returns>
        public List<PluginWeb_LocalFileMappingData> Initialize() => _instance.GenerateFileManagerModel();

        /// <summary>
        /// Before we commit we check that all the properties has been filled. 
        /// </summary>
        /// <param name="commitFiles">String representation of the the file in the UI file manager selection table.</param>
        /// <returns>True if all properties in all rows are filled.</returns>
        public bool CanCommit(List<PluginWeb_LocalFileMappingData> commitFiles) => _instance.CheckCanCommit(commitFiles);

        /// <summary>
        /// Initialises the full commit process. 
        /// </summary>
        /// <param name="commitFiles">String representation of the the file in the UI file manager selection table.</param>
        public void Commit(List<PluginWeb_LocalFileMappingData> commitFiles) => _instance.Commit(commitFiles);
    }

}
