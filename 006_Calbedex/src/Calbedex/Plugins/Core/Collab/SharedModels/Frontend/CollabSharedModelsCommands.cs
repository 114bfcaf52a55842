using System.Collections.Generic;
using Calbedex.Plugins.Core.Collab.Infrastructure;
using System;

namespace Calbedex.Plugins.Core.Collab.SharedModels.Frontend
{
    /// <summary>
    /// Frontend Commands exposed to the web. Note that we use pluginWeb_.. 
    /// in class names and method names. 
    /// The Revit java script interface passes the name as is to Revit and it
    /// can then be used directly in javascript on the web front end.
    /// Reserving pluginWeb_ prefix so we can easily find all the method names that
    /// are used on the web pages
    /// Mapped to pluginWeb API in the javascript on frontend
    /// </summary>
    [PluginComponent]
    class CollabSharedModelsCommands : AbstractCollabCommands
    {
        private readonly ICollabSharedHost _host;

        internal CollabSharedModelsCommands(ICollabSharedHost host)
            : base(host)
        {
            _host = host;
        }

        public override string CommandsNamespace => "collabSharedModelsCommands";

        public List<PluginWeb_LinkedFile> GetAllLocalFiles()
        {
            // Failure is logged and an empty list returned, matching the download commands.
            var request = _host.GetAllLocalLinkedFiles();

            if (!request.IsSuccess())
            {
                Logger.LogError(request.Error, null);
            }

            return request.IsSuccess() ? request.Data : new List<PluginWeb_LinkedFile>();
        }

        public void OpenDownloadWindow()
        {
            // Opening the download menu is queued on the UI thread and returns at once, so the
            // caller cannot tell whether it opened.
            UiThreadInvoker.BeginInvoke(new Action<object>((o) =>
            {
                _host.PluginWeb_OpenDownloadMenu();
            }), null);
        }

        public Dictionary<FileHandle, FileEntry2> PluginWeb_GetRemoteLinkedFileStatus(List<FileHandle> disciplineLinkedFiles)
        {
            return _host.GetRemoteLinkedFileStatus(disciplineLinkedFiles);
        }

        public FileEntry2 PluginWeb_GetRemoteLinkedFileStatusByDisciplineId(FileHandle disciplineId)
        {
            return _host.GetRemoteLinkedFileStatusByDisciplineId(disciplineId);
        }

        /// <summary>
        /// Unlike the remote-only variant, this compares local and remote states for the given
        /// files.
        /// </summary>
        public Dictionary<FileHandle, FileEntry2> PluginWeb_GetLocalAndRemoteLinkedFileStatus(List<FileHandle> disciplineLinkedFiles)
        {
            return _host.GetLocalAndRemoteLinkedFileStatus(disciplineLinkedFiles);
        }
    }

    /// <summary>
    /// Class to hold a linked file with extra information such as selected state
    /// </summary>
    public class PluginWeb_LinkedFile
    {
        bool _isSelected = false;
        readonly ILinkedFile _linkedFile;
        public LinkedFileStatus Status;

        public PluginWeb_LinkedFile(ILinkedFile linkedFile)
        {
            _linkedFile = linkedFile;
            // A file counts as disabled when its local copy is open, except in a Citrix session.
            var disabled = _linkedFile.LinkedFileData.IsLocalFileOpen() && !_linkedFile.LinkedFileData.IsThisACitrixSession();
            // Latest version: Local, or Disabled when open. Otherwise New, or NewDisabled when
            // open. Example: an outdated file open outside Citrix becomes NewDisabled.
            Status = _linkedFile.IsLatestVersion() ? (!disabled ? LinkedFileStatus.Local : LinkedFileStatus.Disabled) : (!disabled ? LinkedFileStatus.New : LinkedFileStatus.NewDisabled);
        }

        public string FileId
        {
            get
            {
                return _linkedFile.File.FileID.ToString();
            }
        }

        public string Name
        {
            get
            {
                return _linkedFile.File.Filename;
            }
        }

        public string UpdatedDate
        {
            get
            {
                // Formatted with ToString() under the current culture, so the text the UI receives
                // varies by machine locale.
                return _linkedFile.File.UpdatedAt.ToString();
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
            }
        }

        /// <summary>
        /// Always empty; present only so the serialized object carries the fields.
        /// </summary>
        public string Title => string.Empty;

        public string ActiveView => string.Empty;

        public string DisciplineId
        {
            get
            {
                return _linkedFile.DisciplineId.ToString();
            }
        }

        /// <summary>
        /// Only users with write access to the linked file data may remove it.
        /// </summary>
        public bool CanRemove
        {
            get
            {
                return _linkedFile.LinkedFileData.UserHasWriteAccess();
            }
        }
    }

    /// <summary>
    /// Class to hold a discipline and allow serialization
    /// </summary>
    public class PluginWeb_UserGroupInfo
    {
        string _id;
        string _name;

        public PluginWeb_UserGroupInfo(IUserGroup userGroupInfo)
        {
            Id = (userGroupInfo.Id).ToString();
            Name = userGroupInfo.Name;
        }

        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
    }
}
