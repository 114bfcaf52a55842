using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using TalbeZa.Core.SharedCommands.MessageBoxCommands;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed partial class UploadSideBarProvider : UploadControllerBase
{
    /// <summary>
    /// The window that CreateRootScope builds; it stays null until then, which is why the close
    /// handler and CreateAppWindow check it before use.
    /// </summary>
    private SchemaModule _window;

    protected override void OnInitialized()
    {
        base.OnInitialized();
        Startup.clj(new UploadConfig());
    }

    protected override IClientSession CreateRootScope()
    {
        // On the first opening the window gets a fixed 1000 by 1600 size; on later openings it
        // uses the height and width stored in the user config.
        bool flag = Calbedex.Plugins.Core.Config.UserConfig.GetProperty<bool>(x => x.FirstTimeOpeningUpload);
        int height;
        int width;
        if (flag)
        {
            height = 1000;
            width = 1600;
        }
        else
        {
            height = Calbedex.Plugins.Core.Config.UserConfig.GetProperty<int>(x => x.UploadWindowHeight);
            width = Calbedex.Plugins.Core.Config.UserConfig.GetProperty<int>(x => x.UploadWindowWidth);
        }
        _window = new SchemaModule(height, width);

        // The minimum size of 600 by 800 is set whichever branch chose the starting size.
        _window.MinHeight = 600;
        _window.MinWidth = 800;
        _window.Closing += OnWindowClosing;

        return _window;
    }

    protected override void OnBeforeClose()
    {
        // The close is sent through UiDispatcher rather than called directly on the current
        // thread.
        UiDispatcher.Invoke(() => {
            _window.Close();
        }, null);
    }

    private void OnWindowClosing(object sender, CancelEventArgs e)
    {
        if (_window != null)
        {
            // The handler unsubscribes itself before calling Close2, so a later Closing event from
            // the same window does not reach Close2 again.
            _window.Closing -= OnWindowClosing;
        }
        Close2();
    }

    protected override void CreateAppWindow()
    {
        // A missing project context and a context without a value both give a null id here, so
        // either one throws before any UI work starts.
        long? projectId = GetProjectContext()?.uyf;
        if (!projectId.HasValue)
        {
            throw new ArgumentNullException(ResourceStringLoader.LookupString(1372468796));
        }
        // If CreateRootScope has not run yet, _window is null and nothing is navigated or
        // attached.
        UiDispatcher.Invoke(() => {
            if (_window != null)
            {
                string url = string.Concat(GetTitle(), ResourceStringLoader.LookupString(1372529356));
                // The project id is passed to NavigateToParts as its decimal text.
                _window.NavigateToParts(url, ResourceStringLoader.LookupString(1372483083), projectId.Value.ToString());
                GetFactory().Attach(_window);
            }
        }, null);
    }

    protected override void OnSessionReady()
    {
    }

    protected override void OnRelease()
    {
    }

    protected override void OnAfterClose() => 
        Dispose();

    protected override StandardPipeline CreatePipeline()
    {
        bool checkRevitSoftware3DCacheFile = GetProjectContext().foh();
        return new UploadSnapshot(checkRevitSoftware3DCacheFile, HasPendingMappings(this));
    }

    public override PluginWeb_UploadSideBar GetSideBar()
    {
        PluginWeb_UploadSideBar pluginWeb_UploadSideBar = new PluginWeb_UploadSideBar();
        // The selected GUIDs are copied once into a HashSet, so each tree item's selection check
        // is a set lookup.
        HashSet<string> selectedGuids = new HashSet<string>(GetSession2().qfg);
        // The documents node is added to TreeItems before the files-and-folders node, which sets
        // their order in the sidebar.
        GetAllDocumentsTreeItem(ref pluginWeb_UploadSideBar, selectedGuids);
        GetAllFilesAndFoldersTreeItem(ref pluginWeb_UploadSideBar, selectedGuids);
        return pluginWeb_UploadSideBar;
    }

    private void GetAllDocumentsTreeItem(ref PluginWeb_UploadSideBar outputTab, HashSet<string> selectedGuids)
    {
        // A new GUID is made on every call, so the parent id differs each time the sidebar is
        // built, and the children below are linked to it through SetParentId.
        Guid guid = Guid.NewGuid();
        string parentGuid = guid.ToString();

        List<PluginWeb_TreeItem> source = GetFilesCollectionTreeItems(parentGuid, selectedGuids);

        PluginWeb_TreeItem item = new TreeItemBuilder()
            .SetNotExpandable(true)
            .SetId(parentGuid)
            .SetLabel(MessageFactory.tfl.ToLocalizedText())
            .SetChildren(source)
            .RefreshState()
            .Build();


        outputTab.TreeItems.Add(item);
    }

    private void GetAllFilesAndFoldersTreeItem(ref PluginWeb_UploadSideBar outputTab, HashSet<string> selectedGuids)
    {
        Guid guid = Guid.NewGuid();
        string parentGuid = guid.ToString();

        List<PluginWeb_TreeItem> source = GetHierarchicalCollectionTreeItems(parentGuid, selectedGuids);

        // Unlike the documents node, this root starts expanded, cannot be selected, and does not
        // call RefreshState.
        PluginWeb_TreeItem item = new TreeItemBuilder()
            .SetStartExpanded(true)
            .SetNotSelectable(true)
            .SetId(parentGuid)
            .SetLabel(MessageFactory.til.ToLocalizedText())
            .SetIconClass(TreeItemBuilder.TextFive)
            .SetChildren(source)
            .Build();
        outputTab.TreeItems.Add(item);
    }

    private List<PluginWeb_TreeItem> GetFilesCollectionTreeItems(string parentGuid, HashSet<string> selectedGuids)
    {
        // Each file becomes one hidden leaf, keyed by its NativeFileGuid, and is marked selected
        // when that GUID is in the selected set; an empty file list gives an empty child list.
        return GetSession2().dje_z3GXURWGLSBWLF5Q_dortatix.Select((PluginWeb_File file) => new TreeItemBuilder(file.NativeFileGuid, file.FileName)
            .SetSelected(selectedGuids.Contains(file.NativeFileGuid))
            .SetHidden(true)
            .SetParentId(parentGuid)
            .SetIconClass(TreeItemBuilder.TextThree)
            .Build()).ToList();
    }

    private PluginWeb_TreeItem GetTreeItemForDocumentCategory(ModeData item, string parentGuid, HashSet<string> selectedGuids)
    {
        PluginWeb_TreeItem result = new TreeItemBuilder(item.Guid, item.Name)
            .SetHidden(true)
            .SetSelected(selectedGuids.Contains(item.Guid))
            .SetParentId(parentGuid)
            .SetIconClass(TreeItemBuilder.TextThree)
            .Build();
        return result;
    }

    public override void OnFileRemoved(PluginWeb_File file)
    {
        // Removal is handled by calling OnFileAdded with the fixed id -997 and a null third
        // argument.
        OnFileAdded(file, (EntityId)(-997L), null);
    }

    /// <summary>
    /// Returns true for any document that is not a family document; a family document instead logs,
    /// shows a warning and returns false.
    /// </summary>
    public bool CheckFamilyDocument(Document doc)
    {
        if (doc.IsFamilyDocument)
        {
            Logger.LogDebug(ResourceStringLoader.LookupString(1372479999), null);
            MessageBoxButton2 messageBoxResponse = new MessageBoxButton2();
            messageBoxResponse.uni = ButtonType.GOBACK;
            // messageBoxResponse2 is the same object as messageBoxResponse, so the label and
            // callback set below apply to the GOBACK button.
            MessageBoxButton2 messageBoxResponse2 = messageBoxResponse;
            messageBoxResponse2.unh = MessageFactory.Current2.ToLocalizedText();
            messageBoxResponse2.unj = delegate
            {
            };
            // Both the dialog callback and the button callback are empty, so the dialog only
            // informs and the false result is the only effect on the caller.
            DialogServiceProxy.ShowMessage(MessageFactory.tij.ToLocalizedText(), MessageFactory.tii.ToLocalizedText(), MessageBoxButtons.WARNING, delegate
            {
            }, new MessageBoxButton2[] { messageBoxResponse2 });
            return false;
        }
        return true;
    }
}
