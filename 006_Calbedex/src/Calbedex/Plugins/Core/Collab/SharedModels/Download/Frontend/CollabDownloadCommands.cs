using System.Collections.Generic;
using Calbedex.Plugins.Core.Collab.Infrastructure;
using Calbedex.Plugins.Core.Collab.SharedModels.Frontend;

namespace Calbedex.Plugins.Core.Collab.SharedModels.Download.Frontend
{
    /// <summary>
    /// Frontend Commands exposed to the web. Note that we use pluginWeb_.. 
    /// in class names and method names. 
    /// The Revit java script interface passes the name as is to Revit and it
    /// can then be used directly in javascript on the web front end.
    /// Reserving thePluginWeb_ prefix so we can easily find all the method names that
    /// are used on the web pages
    /// Mapped to pluginWeb API in the javascript on frontend
    /// </summary>
    [PluginComponent]
    class CollabDownloadCommands : AbstractCollabCommands
    {
        private readonly IDownloadHost _handler;

        /// <summary>
        /// The base class receives handler.GetWindow() instead of the handler, so the close
        /// commands act on that window.
        /// </summary>
        internal CollabDownloadCommands(IDownloadHost handler)
            : base(handler.GetWindow())
        {
            _handler = handler;
        }

        public override string CommandsNamespace => "collabDownloadCommands";

        public List<PluginWeb_UserGroupInfo> GetAllCollabDisciplines()
        {
            // A failed request is logged and replaced by an empty list, so the UI never receives
            // null from this command.
            var request = _handler.GetAllDisciplines();

            if (!request.IsSuccess())
            {
                Logger.LogError(request.Error, null);
            }

            return request.IsSuccess() ? request.Data : new List<PluginWeb_UserGroupInfo>();
        }

        public List<PluginWeb_LinkedFile> GetAllLinkedFiles()
        {
            var request = _handler.GetAllLinkedFiles();

            if (!request.IsSuccess())
            {
                Logger.LogError(request.Error, null);
            }

            // IsSuccess is checked again here rather than cached; both checks must agree for the
            // fallback to apply.
            return request.IsSuccess() ? request.Data : new List<PluginWeb_LinkedFile>();
        }

        /// <summary>
        /// Passed straight to the handler; an empty or null input list is not checked here.
        /// </summary>
        public Dictionary<FileHandle, FileEntry2> PluginWeb_GetRemoteLinkedFileStatus(List<FileHandle> disciplineLinkedFiles)
        {
            return _handler.GetRemoteLinkedFileStatus(disciplineLinkedFiles);
        }

        public FileEntry2 PluginWeb_GetRemoteLinkedFileStatusByDisciplineId(FileHandle disciplineId)
        {
            return _handler.GetRemoteLinkedFileStatusByDisciplineId(disciplineId);
        }
    }
}
