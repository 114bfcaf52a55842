/*
 * Forwards local file mapping RPC calls to a LocalFileMappingUploadTask. Initialize returns a list
 * of PluginWeb_LocalFileMappingData, and the caller sends the same type back to CanCommit and
 * Commit. That way the task checks and applies the edits made on the client.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    using System.Collections.Generic;

    using Calbedex.Plugins.Core.Upload.RPC.Models;

    [RpcCommand]
    internal class LocalFileMappingServiceCommands : ServiceCommandsBase, ICommitHandler<List<PluginWeb_LocalFileMappingData>, List<PluginWeb_LocalFileMappingData>>
    {
        private readonly LocalFileMappingUploadTask _instance;

        internal LocalFileMappingServiceCommands(LocalFileMappingUploadTask instance)
        {
            this._instance = instance;
        }

        public override string CommandsNamespace => StringResolver.Resolve(539571396);

        public List<PluginWeb_LocalFileMappingData> Initialize()
        {
            return this._instance.Initialize();
        }

        /// <summary>
        /// Validation and commit both take the whole list rather than single entries.
        /// </summary>
        public bool CanCommit(List<PluginWeb_LocalFileMappingData> commitFiles)
        {
            return this._instance.CanCommit(commitFiles);
        }

        public void Commit(List<PluginWeb_LocalFileMappingData> commitFiles)
        {
            this._instance.Commit(commitFiles);
        }
    }
}
