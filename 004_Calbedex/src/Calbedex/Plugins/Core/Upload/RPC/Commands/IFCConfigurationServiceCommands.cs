/*
 * Exposes IFC configuration choice as RPC commands. Initialize lists the configuration file names.
 * CanCommit loads the given JSON and reports whether that succeeded, and Commit saves the string
 * as JSON.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    [CollabFeature]
    internal class IFCConfigurationServiceCommands : CommandModuleBase, ICommitter<string, List<string>>
    {
        readonly IIfcConfigurationService _instance;

        internal IFCConfigurationServiceCommands(IIfcConfigurationService instance)
        {
            _instance = instance;
        }
        public override string CommandsNamespace => "CalbedexWebUpload.RpcCommands";

        public void Commit(string obj)
        {
            _instance.SaveConfigurationAsJson(obj);
        }

        public bool CanCommit(string obj)
        {
            // The result of loading the JSON decides whether the web side may go on to Commit the
            // same string.
            return _instance.LoadConfigurationFromJson(obj);
        }

        public List<string> Initialize()
        {
            return _instance.GetIFCConfigFilesNames();
        }
        public string GetCurrentlySelectedIFCConfig()
        {
            return _instance.GetSelectedIFCConfiguration();
        }
    }
}
