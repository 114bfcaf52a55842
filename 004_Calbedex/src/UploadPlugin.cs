/*
 * Drives an upload window tied to the active Revit document. CreateWindow builds and sizes the
 * window and hooks its Closing event. RefreshClientUI points the window at the model's upload
 * route and hands it to the host. CloseWindowDeferred closes it on the dispatcher. The sidebar is
 * rebuilt on demand as two tree roots, files then projects, that share one set of selected GUIDs,
 * so an item is marked selected when its GUID is in that set. CheckFamilyDocument shows an error
 * dialog and reports false for family documents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using TalbeZa.Core.SharedCommands.MessageBoxCommands;

internal sealed partial class UploadPlugin : ExecutionContext
{
    /// <summary>
    /// Set in CreateWindow; the dispatcher callback in RefreshClientUI returns early if it is still
    /// null when it runs.
    /// </summary>
    private UploadWindow _window;

    protected override void OnInitialize()
    {
        base.OnInitialize();
        PluginHost.RegisterModule(new PluginModule());
    }

    protected override IClientSession CreateWindow()
    {
        // On the first opening the stored size is ignored and the window starts 1000 high by 1600
        // wide; otherwise the stored UploadWindowHeight and UploadWindowWidth are used.
        var upload = UserConfig.GetProperty<bool>(config => config.FirstTimeOpeningUpload);
        int defaultHeight = upload ? 1000 : UserConfig.GetProperty<int>(config => config.UploadWindowHeight);
        int defaultWidth = upload ? 1600 : UserConfig.GetProperty<int>(config => config.UploadWindowWidth);
        // The minimums of 600 by 800 are set apart from the starting size, so they hold whichever
        // size was chosen above.
        var window = new UploadWindow(defaultHeight, defaultWidth)
        {
            MinHeight = 600,
            MinWidth = 800,
        };
        window.Closing += Window_Closing;
        _window = window;

        return _window;
    }

    protected override void CloseWindowDeferred()
    {
        // Close runs inside Dispatcher2.Invoke, so the window is touched on the dispatcher's
        // thread and not on the caller's.
        Dispatcher2.Invoke(() => { _window.Close(); }, null);
    }

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // Unsubscribing before Terminate means a further Closing event from the same window will
        // not call Terminate a second time.
        if (_window != null) _window.Closing -= Window_Closing;
        Terminate();
    }

    protected override void RefreshClientUI()
    {
        var activeDoc = GetActiveDocument();
        // A missing document and a document without a ProjectId both lead to the exception below,
        // so the jump never runs without an id.
        long? revitId = activeDoc != null ? activeDoc.ProjectId : null;

        if (revitId is null)
        {
            throw new ArgumentNullException($"{nameof(UploadPlugin)}::{nameof(RefreshClientUI)}");
        }

        Dispatcher2.Invoke(() =>
        {
            if (_window == null) return;
            // Example: with model id M and project id 42, the window jumps to "M/Upload/" with the
            // action "Refresh" and the argument "42".
            _window.JumpTo(string.Concat(GetModelId(), "/Upload/"), "Refresh", revitId.Value.ToString());
            GetHost().Attach(_window);
        }, null);
    }

    protected override void OnDeactivate()
    {
    }

    protected override void OnHide()
    {
    }

    protected override void OnDisposing()
    {
        Dispose();
    }

    protected override BoxStateBase CreateSideBarState()
    {
        bool isReady = GetActiveDocument().IsReady();
        return new BoxState(isReady, ExecutionContext.GetState(this));
    }

    public override PluginWeb_UploadSideBar BuildSideBar()
    {
        var retval = new PluginWeb_UploadSideBar();
        // Both roots check membership against this one HashSet, so each lookup is constant time
        // and both roots see the same selection.
        var selectedGuids = new HashSet<string>(GetUploadData().SelectedGuids);
        AddFilesRoot(ref retval, selectedGuids);
        AddProjectsRoot(ref retval, selectedGuids);
        return retval;
    }

    private void AddFilesRoot(ref PluginWeb_UploadSideBar sideBar, HashSet<string> selectedGuids)
    {
        // A new GUID is made on every build, so the root id changes between sidebar builds; each
        // child stores it as its parent id.
        string rootGuid = Guid.NewGuid().ToString();
        List<PluginWeb_TreeItem> files = BuildFileItems(rootGuid, selectedGuids);
        PluginWeb_TreeItem filesRoot = new TreeItemBuilder()
            .WithNotExpandable(true)
            .WithId(rootGuid)
            .WithLabel(ErrorFactory.ErrorMessage065.Render())
            .WithChildren(files)
            .Refresh()
            .Build();
        sideBar.TreeItems.Add(filesRoot);
    }

    private void AddProjectsRoot(ref PluginWeb_UploadSideBar sideBar, HashSet<string> selectedGuids)
    {
        string rootGuid = Guid.NewGuid().ToString();
        List<PluginWeb_TreeItem> projects = BuildProjectItems(rootGuid, selectedGuids);
        PluginWeb_TreeItem projectsRoot = new TreeItemBuilder()
            .WithStartExpanded(true)
            .WithNotSelectable(true)
            .WithId(rootGuid)
            .WithLabel(ErrorFactory.ErrorMessage143.Render())
            .WithIconClass(TreeItemBuilder.TreeFileKey)
            .WithChildren(projects)
            .Build();
        sideBar.TreeItems.Add(projectsRoot);
    }

    private List<PluginWeb_TreeItem> BuildFileItems(string parentGuid, HashSet<string> selectedGuids)
    {
        // Yields one hidden leaf per upload file, keyed by NativeFileGuid and marked selected when
        // that GUID is in the selection set.
        return GetUploadData().Files.Select(file => new TreeItemBuilder(file.NativeFileGuid, file.FileName)
            .WithSelected(selectedGuids.Contains(file.NativeFileGuid))
            .WithHidden(true)
            .WithParentId(parentGuid)
            .WithIconClass(TreeItemBuilder.TreeIconKey)
            .Build()).ToList();
    }

    private PluginWeb_TreeItem CreateFolderItem(FolderNode folder, string parentGuid, HashSet<string> selectedGuids)
    {
        return new TreeItemBuilder(folder.Guid, folder.Name)
            .WithHidden(true)
            .WithSelected(selectedGuids.Contains(folder.Guid))
            .WithParentId(parentGuid)
            .WithIconClass(TreeItemBuilder.TreeIconKey)
            .Build();
    }

    public override void UploadFile(PluginWeb_File file)
    {
        QueueUpload(file, (EntityId)(-997L), null);
    }

    /// <summary>
    /// Returns true for any non-family document. For a family document it logs, shows an error
    /// dialog whose single button does nothing, and returns false so the caller can stop.
    /// </summary>
    public bool CheckFamilyDocument(Document doc)
    {
        if (doc.IsFamilyDocument)
        {
            DiagnosticLogger.LogDebug("Tried to upload family file.", null);

            var okCommand = new MessageBoxRequest
            {
                Kind = MessageBoxKind.Default,
                ContentText = ErrorFactory.ErrorMessage001.Render(),
                Action = () => { }
            };
            Dialogs.ShowMessageBox(
                ErrorFactory.ErrorMessage141.Render(),
                ErrorFactory.ErrorMessage140.Render(),
                MessageBoxStyle.Error,
                () => { },
                [okCommand]);

            return false;
        }

        return true;
    }
}
