using System;
using System.Collections.Generic;
using System.Windows;
using Calbedex.Plugins.Core.Collab.Infrastructure;
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Collab.SharedModels.Frontend
{
    /// <summary>
    /// Specific service commands for use with the CollabSharedModels web client work.
    /// </summary>
    [CommandGroup]
    internal class CollabSharedModelsCommands : AbstractCollabCommands
    {
        private readonly ICollabSharedModelsCommands _host;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="host">Handler to be used for implementation.</param>
        internal CollabSharedModelsCommands(ICollabSharedModelsCommands host) : base(host)
        {
            // Kept alongside the base class so the file and window calls below can reach the host
            // directly.
            _host = host;
        }

        /// <inheritdoc />
        public override string CommandsNamespace => "Collab.SharedModels";

        /// <summary>
        /// Gets all the local files on the user's computer.
        /// </summary>
        /// <returns>List of PluginWeb_LinkedFile objects.</returns>
        public List<PluginWeb_LinkedFile> GetAllLocalFiles()
        {
            // Logs and hides any failure, returning an empty list so the panel always gets
            // something to render.
            Result<List<PluginWeb_LinkedFile>> result = _host.GetAllLocalFiles();
            if (result.IsErr())
            {
                Log.LogException(result.Err, null);
            }

            return result.IsErr() ? new List<PluginWeb_LinkedFile>() : result.Ok();
        }

        /// <summary>
        /// Opens the download window for the SharedModels plugin.
        /// </summary>
        public void OpenDownloadWindow()
        {
            // Opening a window must run on the UI thread; web panel calls may arrive on another
            // thread, so the call is marshalled through the dispatcher.
            UiDispatcher.Invoke(new Action<object>(o => { _host.OpenDownloadWindow(); }), null);
        }
    }
}
