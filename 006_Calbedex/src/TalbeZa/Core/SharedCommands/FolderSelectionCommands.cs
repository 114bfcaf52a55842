/*
 * Defines the "folderSelection" command set, where each public method forwards to a delegate field
 * that the host assigns. One delegate supplies the dialog texts and folder tree, and the other two
 * receive a cancel or the chosen folders. The nested classes describe that tree: each folder nests
 * more folders in Children and is tagged with a file-collection type.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

namespace TalbeZa.Core.SharedCommands
{
    class FolderSelectionCommands : BaseBrowserCommands
    {
        public override string CommandsNamespace { get => @"folderSelection"; }

        #region Actions

        public Func<FolderSelectionComponentInfo> GetFolderSelectionComponentInfoFunc;
        public FolderSelectionComponentInfo GetFolderSelectionComponentInfo()
        {
            // Invoking an unassigned delegate throws NullReferenceException, so the field must be
            // set before the call; the other two methods behave the same way.
            return GetFolderSelectionComponentInfoFunc.Invoke();
        }

        public Action OnCancelButtonClickedAction;
        public void OnCancelButtonClicked()
        {
            OnCancelButtonClickedAction.Invoke();
        }

        public Action<List<FolderSelectionFolder>> OnConfirmButtonClickedAction;
        public void OnConfirmButtonClicked(List<FolderSelectionFolder> selectedFolders)
        {
            OnConfirmButtonClickedAction(selectedFolders);
        }

        #endregion

        #region Data Classes

        public class FolderSelectionComponentInfo
        {
            public string HeaderText;
            public string ConfirmButtonText;
            public string CancelButtonText;
            public List<FolderSelectionFolder> Folders;
        }

        public class FolderSelectionFolder
        {
            public RPC_ID? FolderID;
            public string Name;
            public List<FolderSelectionFolder> Children = new List<FolderSelectionFolder>();
            public RPC_ID FileCollectionID;
            public FolderSelectionFileCollectionType FolderFileCollectionType;

            /// <summary>
            /// Nullable, so a folder can be selected, unselected or left unset.
            /// </summary>
            public bool? Selected;
        }

        public enum FolderSelectionFileCollectionType
        {
            FilesFileArea = 1,
            SharedFileArea = 2,
            PublishedFileArea = 3,
            VersionSet = 10,
        }

        #endregion
    }
}
