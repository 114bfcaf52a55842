using System;
using System.Collections.Generic;

namespace TalbeZa.Core.SharedCommands
{
    /// <summary>
    /// Shared commands wih the javascript to allow us to use a folder selection modal in any C# logic.
    /// </summary>
    internal class FolderSelectionCommands : PluginCommands
    {
        /// <summary>
        /// Override the command name space to influence the javascipt api namespace.
        /// </summary>
        public override string CommandsNamespace => nameof(TalbeZa) + nameof(Core) + nameof(SharedCommands);

        /// <summary>
        /// Open the folder selection modal on the javascript side, and await the result.
        /// </summary>
        public Func<FolderSelectionComponentInfo> GetFolderSelectionComponentInfoFunc;
        /// <summary>
        /// Call NativeApi.folderSelectionCommands.getFolderSelectionComponentInfo() in order to get the component info
        /// </summary>
        /// <returns></returns>
        public FolderSelectionComponentInfo GetFolderSelectionComponentInfo() => GetFolderSelectionComponentInfoFunc();

        public class FolderSelectionFolder
        {
            /// <summary>
            /// Represents a folder ID or a changeset ID
            /// </summary>
            public Nullable<EntityId> FolderID;
            /// <summary>
            /// Name displayed on the modal
            /// </summary>
            public string Name;
            public EntityId FileCollectionID;
            /// <summary>
            /// Will determine how the folderId will be parsed. Can be of type folder, versionset, changeset. 
            /// </summary>
            public FolderSelectionFileCollectionType FolderFileCollectionType;
            /// <summary>
            /// Determines if this folder has children
            /// </summary>
            public List<FolderSelectionFolder> Children = new List<FolderSelectionFolder>();
            /// <summary>
            /// Determines if this folder is selected
            /// </summary>
            public Nullable<bool> Selected;
        }

        public class FolderSelectionComponentInfo
        {
            /// <summary>
            /// The root folders
            /// </summary>
            public List<FolderSelectionFolder> Folders;

            /// <summary>
            /// Changes the header text on the modal
            /// </summary>
            public string HeaderText;

            /// <summary>
            /// Changes the text on the "OK/confirm" button
            /// </summary>
            public string ConfirmButtonText;

            /// <summary>
            /// Changes the text on the "Cancel" button
            /// </summary>
            public string CancelButtonText;
        }

        /// <summary>
        /// VersionSet is set explicitly to 10, so the values are not consecutive; the numbers must
        /// match those the web side uses.
        /// </summary>
        public enum FolderSelectionFileCollectionType
        {
            FilesFileArea = 1,
            SharedFileArea,
            PublishedFileArea,
            VersionSet = 10
        }

        /// <summary>
        /// Call NativeApi.folderSelectionCommands.onConfirmButtonClicked(folders) in order to confirm selection
        /// </summary>
        public Action<List<FolderSelectionFolder>> OnConfirmButtonClickedAction;
        /// <summary>
        /// Throws if OnConfirmButtonClickedAction has not been assigned.
        /// </summary>
        public void OnConfirmButtonClicked(List<FolderSelectionFolder> selectedFolders) => OnConfirmButtonClickedAction(selectedFolders);


        /// <summary>
        /// Call NativeApi.folderSelectionCommands.onCancelButtonClicked() in order to cancel selection
        /// </summary>
        public Action OnCancelButtonClickedAction;
        /// <summary>
        /// Throws if OnCancelButtonClickedAction has not been assigned.
        /// </summary>
        public void OnCancelButtonClicked() => OnCancelButtonClickedAction();
    }
}
