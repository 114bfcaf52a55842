using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Collab.Infrastructure;
using Calbedex.Plugins.Core.Collab.SharedModels.Frontend;

namespace Calbedex.Plugins.Core.Collab.SharedModels.Download.Frontend
{
    /// <summary>
    /// Specific service commands for use with the CollabDownload web client work.
    /// </summary>
    [CommandGroup]
    internal class CollabDownloadCommands : AbstractCollabCommands
    {
        /// <summary>
        /// Only handler calls go through this field; the base class receives the handler's
        /// ParentCommands instead of the handler itself.
        /// </summary>
        private readonly ICollabDownloadCommands _handler;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="handler">Handler to be used for implementation.</param>
        internal CollabDownloadCommands(ICollabDownloadCommands handler) : base (handler.ParentCommands)
        {
            _handler = handler;
        }

        /// <inheritdoc />
        public override string CommandsNamespace => "Collab.Download";

        /// <summary>
        /// Gets all the collab disciplines from the current Revit model.
        /// </summary>
        /// <returns>List of UserGroupInfo objects.</returns>
        public List<PluginWeb_UserGroupInfo> GetAllCollabDisciplines()
        {
            // Errors are logged and swallowed so the web client always receives a list, never an
            // exception.
            Result<List<PluginWeb_UserGroupInfo>> result = _handler.GetAllCollabDisciplines();
            if (result.IsErr())
            {
                Log.LogException(result.Err, null);
            }

            // An empty list on error means the panel cannot tell a failure from a model with no
            // disciplines.
            return result.IsErr() ? new List<PluginWeb_UserGroupInfo>() : result.Ok();
        }

        /// <summary>
        /// Gets all the linked files in the current model.
        /// </summary>
        /// <returns>List of PluginWeb_LinkedFile objects.</returns>
        public List<PluginWeb_LinkedFile> GetAllLinkedFiles()
        {
            // Same pattern as disciplines: log the error, then hand back an empty list.
            Result<List<PluginWeb_LinkedFile>> result = _handler.GetAllLinkedFiles();
            if (result.IsErr())
            {
                Log.LogException(result.Err, null);
            }

            return result.IsErr() ? new List<PluginWeb_LinkedFile>() : result.Ok();
        }
    }
}
