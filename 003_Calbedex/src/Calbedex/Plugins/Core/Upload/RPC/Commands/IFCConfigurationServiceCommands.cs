/*
 * Wraps the IFC configuration service in the committable pattern. Initialize lists the
 * configurations by name, CanCommit asks whether an upload is possible with a given configuration
 * string, and Commit passes that string on to commit the dialog.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    /// <summary>
    /// RPC commands for the IFC configuration dialog service
    /// Provides an interface for processing incoming RPC commands for the IFC configuration services.
    /// </summary>
    [ExposedCommands]
    internal class IFCConfigurationServiceCommands : CommandBase, ICommittable<string, List<string>>
    {
        #region Internal Methods

        private readonly IIfcConfigurationService _instance;

        internal IFCConfigurationServiceCommands(IIfcConfigurationService instance)
        {
            _instance = instance;
        }

        #endregion
        
        #region RPC Commands

        public override string CommandsNamespace { get; } = nameof(IFCConfigurationServiceCommands);

        /// <summary>
        /// The string is handed to the service as is; it is the same value that CanCommit checks.
        /// </summary>
        public void Commit(string obj)
        {
            _instance.CommitIfcConfigDialog(obj);
        }
        
        public bool CanCommit(string obj)
        {
            return _instance.CanUploadIFCWithConfig(obj);
        }

        public List<string> Initialize()
        {
            return _instance.GetAllAvailableIFCConfigsByName();
        }

        /// <summary>
        /// Lets the caller preselect the configuration the service currently holds, alongside the
        /// full list from Initialize.
        /// </summary>
        public string GetCurrentlySelectedIFCConfig()
        {
            return _instance.GetCurrentlySelectedIfcConfigName();
        }

        #endregion
    }
}
