/*
 * Exposes shared-model commands to JavaScript, backed by the SharedModelsHost given at
 * construction. It offers a local-files query that logs a failure and returns an empty list
 * instead, and a command that opens the save-and-download window.
 */
using System;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Collab.SharedModels.Frontend
{
    [Frontend]
    class CollabSharedModelsCommands : Calbedex.Plugins.Core.Collab.Infrastructure.AbstractCollabCommands
    {
        private readonly SharedModelsHost _host;

        /// <summary>
        /// Unlike the download commands, this passes the host itself to the base class.
        /// </summary>
        internal CollabSharedModelsCommands(SharedModelsHost host)
            : base(host)
        {
            _host = host;
        }

        #region Public Methods - API Used by JavaScript.

        public override string CommandsNamespace => CommandStrings.SharedModelsCommandsNamespace;

        #endregion

        #region Public Methods - API for local files

        public List<PluginWeb_LinkedFile> GetAllLocalFiles()
        {
            var fetchLocalFilesOutcome = _host.GetAllLocalFiles();
            if (!fetchLocalFilesOutcome.IsSuccess)
            {
                ErrorLogger.LogError(fetchLocalFilesOutcome.Error, null);
            }

            if (!fetchLocalFilesOutcome.IsSuccess)
            {
                return new List<PluginWeb_LinkedFile>();
            }

            return fetchLocalFilesOutcome.Data;
        }

        #endregion

        public void OpenDownloadWindow()
        {
            // The window is opened through UiDispatcher. The lambda ignores its object argument,
            // so null is passed for it.
            UiDispatcher.Invoke(new Action<object>(o =>
            {
                _host.OpenSaveAndDownloadFilesWindow();
            }), null);
        }
    }
}
