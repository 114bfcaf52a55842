/*
 * Exposes download queries to JavaScript under the download commands namespace, passing each fetch
 * to the DownloadHandler given at construction. Each query reads an outcome object from the
 * handler. When the fetch failed, it logs the error through ErrorLogger and returns an empty list,
 * so the caller gets no exception.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Collab.SharedModels.Frontend;

namespace Calbedex.Plugins.Core.Collab.SharedModels.Download.Frontend
{
    [Frontend]
    class CollabDownloadCommands : Calbedex.Plugins.Core.Collab.Infrastructure.AbstractCollabCommands
    {
        private readonly DownloadHandler _handler;

        /// <summary>
        /// The base class gets the handler's toast notification system, not the handler itself.
        /// </summary>
        internal CollabDownloadCommands(DownloadHandler handler)
            : base(handler.GetToastNotificationSystem())
        {
            _handler = handler;
        }

        #region Public Methods - API Used by JavaScript.

        public override string CommandsNamespace => CommandStrings.DownloadCommandsNamespace;

        public List<PluginWeb_UserGroupInfo> GetAllCollabDisciplines()
        {
            var fetchCollabDisciplinesOutcome = _handler.GetAllCollabDisciplines();
            if (!fetchCollabDisciplinesOutcome.IsSuccess)
            {
                ErrorLogger.LogError(fetchCollabDisciplinesOutcome.Error, null);
            }

            // A failed fetch reaches JavaScript as an empty list, not as null or an error.
            if (!fetchCollabDisciplinesOutcome.IsSuccess)
            {
                return new List<PluginWeb_UserGroupInfo>();
            }

            return fetchCollabDisciplinesOutcome.Data;
        }

        public List<PluginWeb_LinkedFile> GetAllLinkedFiles()
        {
            var fetchLinkedFilesOutcome = _handler.GetAllLinkedFiles();
            if (!fetchLinkedFilesOutcome.IsSuccess)
            {
                ErrorLogger.LogError(fetchLinkedFilesOutcome.Error, null);
            }

            if (!fetchLinkedFilesOutcome.IsSuccess)
            {
                return new List<PluginWeb_LinkedFile>();
            }

            return fetchLinkedFilesOutcome.Data;
        }

        #endregion
    }
}
