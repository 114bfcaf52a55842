/*
 * Lets an RPC caller pick an IFC configuration by name through an IfcUploadHandler. Initialize
 * lists the available names, CanCommit checks one, Commit assigns it, and
 * GetCurrentlySelectedIFCConfig reports the current choice.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    using System.Collections.Generic;

    [RpcCommand]
    internal class IFCConfigurationServiceCommands : ServiceCommandsBase, ICommitHandler<string, List<string>>
    {
        private readonly IfcUploadHandler _instance;

        internal IFCConfigurationServiceCommands(IfcUploadHandler instance)
        {
            this._instance = instance;
        }

        public override string CommandsNamespace => StringResolver.Resolve(539571230);

        public void Commit(string obj)
        {
            this._instance.AssignIfcConfiguration(obj);
        }

        public bool CanCommit(string obj)
        {
            return this._instance.HasValue(obj);
        }

        public List<string> Initialize()
        {
            return this._instance.GetFileNames();
        }

        /// <summary>
        /// The current selection is read through GetProjectName.
        /// </summary>
        public string GetCurrentlySelectedIFCConfig()
        {
            return this._instance.GetProjectName();
        }
    }
}
