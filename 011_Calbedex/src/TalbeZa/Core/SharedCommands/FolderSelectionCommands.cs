/*
 * Connects a folder-selection screen to caller-supplied delegates: the caller sets the three
 * delegate fields, and each public method only forwards to its delegate, so a call made before
 * that delegate is assigned throws NullReferenceException. Folders form a tree through Children,
 * and the confirm call passes the selected folders back as a list.
 */
using System;
using System.Collections.Generic;

namespace TalbeZa.Core.SharedCommands;

internal class FolderSelectionCommands : ICommands
{
    public override string CommandsNamespace => "TalbeZa.Core.FolderSelection";

    public Func<FolderSelectionComponentInfo> GetFolderSelectionComponentInfoFunc;

    public Action<List<FolderSelectionFolder>> OnConfirmButtonClickedAction;
    public Action OnCancelButtonClickedAction;

    public class FolderSelectionComponentInfo
    {
        public string HeaderText;
        public string ConfirmButtonText;
        public string CancelButtonText;

        public List<FolderSelectionFolder> Folders;
    }

    public class FolderSelectionFolder
    {
        public Guid? FolderID;
        public string Name;
        /// <summary>
        /// Starts as an empty list, so a new folder is a leaf and Children is not null unless
        /// reassigned.
        /// </summary>
        public List<FolderSelectionFolder> Children = [];
        public Guid FileCollectionID;
        public FolderSelectionFileCollectionType FolderFileCollectionType;


        public bool? Selected;
    }

    public enum FolderSelectionFileCollectionType
    {
        FilesFileArea = 1,
        SharedFileArea = 2,
        PublishedFileArea = 3,
        VersionSet = 10
    }

    public FolderSelectionComponentInfo GetFolderSelectionComponentInfo()
    {
        return GetFolderSelectionComponentInfoFunc.Invoke();
    }

    public void OnCancelButtonClicked()
    {
        OnCancelButtonClickedAction.Invoke();
    }

    public void OnConfirmButtonClicked(List<FolderSelectionFolder> selectedFolders)
    {
        OnConfirmButtonClickedAction.Invoke(selectedFolders);
    }
}
