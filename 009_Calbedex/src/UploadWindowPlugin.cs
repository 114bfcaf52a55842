/*
 * Runs the model upload window. It creates the window at a saved or default size, sends it a
 * session path and the item's file size, and builds a side bar with a file tree and a tree of the
 * model's view sheet sets. Work that touches the window or the model goes through
 * ThreadHelper.Send. A file check reports its result to the page through SendWarningForFile.
 * Closing the window runs CloseTool, ending the session closes the window, and the session end
 * disposes the plugin. Nested state classes carry the values that each marshalled or LINQ callback
 * needs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using static TalbeZa.Core.SharedCommands.MessageBoxCommands;

internal sealed partial class UploadWindowPlugin : UploadPluginBase
{
	/// <summary>
	/// Set by CreatePluginContext and read later when navigating, closing and handling the Closing
	/// event.
	/// </summary>
	private ExportProvider window;

	protected override void OnCreated()
	{
		base.OnCreated();
		layoutBuilder.AddContributor(new HandlerConfigurator());
	}

	/// <summary>
	/// On the first opening the window is 1600 wide and 1000 high; otherwise the stored width and
	/// height are used. Either way the minimum size is 800 by 600. The window is kept in the field
	/// and returned as the plugin context.
	/// </summary>
	protected override IPluginContext CreatePluginContext()
	{
		int height;
		int width;
		if (UserConfig.GetProperty<bool>(config => config.FirstTimeOpeningUpload))
		{
			height = 1000;
			width = 1600;
		}
		else
		{
			height = UserConfig.GetProperty<int>(config => config.UploadWindowHeight);
			width = UserConfig.GetProperty<int>(config => config.UploadWindowWidth);
		}
		window = new ExportProvider(height, width);
		window.MinHeight = 600d;
		window.MinWidth = 800d;
		window.Closing += OnWindowClosing;
		return window;
	}

	protected override void OnSessionEnding()
	{
		ThreadHelper.Send(new Action(CloseWindow), null);
	}

	private void OnWindowClosing(object sender, CancelEventArgs e)
	{
		if (window != null)
		{
			// Unhooked before CloseTool so a second Closing event does not run the teardown again.
			window.Closing -= OnWindowClosing;
		}
		// Runs even when no window is set.
		CloseTool();
	}

	/// <summary>
	/// Needs a current item with a file size. When there is no item, or its size has no value,
	/// fileSize stays empty and ArgumentNullException is thrown before anything is sent to the
	/// window.
	/// </summary>
	protected override void OpenWindow()
	{
		UploadIdState state = new UploadIdState();
		state.owner = this;
		UploadItem item = GetItemState();
		state.fileSize = item != null ? item.FileSize : (long?)null;
		if (!state.fileSize.HasValue)
		{
			throw new ArgumentNullException(StringTable.kjf(1874182244));
		}
		ThreadHelper.Send(new Action(state.ShowUploadMessage), null);
	}

	protected override void OnInitializing()
	{
	}

	protected override void OnWebViewReset()
	{
	}

	protected override void OnSessionEnded()
	{
		Dispose();
	}

	protected override ValidationRules CreateLayoutSettings()
	{
		return new ModelUploadRules(GetItemState().CanUpload(), UploadPluginBase.HasDuplicateFile(this));
	}

	/// <summary>
	/// Both trees share one set built from the pending names, so duplicate names collapse and an
	/// item shows as selected when its Guid is in the set. The file tree is added first, then the
	/// model tree.
	/// </summary>
	public override PluginWeb_UploadSideBar CreateSideBar()
	{
		PluginWeb_UploadSideBar sideBar = new PluginWeb_UploadSideBar();
		HashSet<string> selectedIds = new HashSet<string>(UploadModel().PendingNames);
		AddFileTree(ref sideBar, selectedIds);
		AddModelTree(ref sideBar, selectedIds);
		return sideBar;
	}

	private void AddFileTree(ref PluginWeb_UploadSideBar sideBar, HashSet<string> selectedIds)
	{
		// Each root gets a fresh GUID, and its children use it as their parent id, so the id must
		// exist before the children are built.
		string id = Guid.NewGuid().ToString();
		List<PluginWeb_TreeItem> children = BuildFileItems(id, selectedIds);
		PluginWeb_TreeItem item = new TreeItemBuilder().WithNotExpandable(true).WithId(id).WithLabel(MessageCatalog.MessageTemplate065.Render()).WithChildren(children).Refresh().Build();
		sideBar.TreeItems.Add(item);
	}

	private void AddModelTree(ref PluginWeb_UploadSideBar sideBar, HashSet<string> selectedIds)
	{
		string id = Guid.NewGuid().ToString();
		List<PluginWeb_TreeItem> children = BuildModelItems(id, selectedIds);
		PluginWeb_TreeItem item = new TreeItemBuilder().WithStartExpanded(true).WithNotSelectable(true).WithId(id).WithLabel(MessageCatalog.MessageTemplate143.Render()).WithIconClass(TreeItemBuilder.TreeFileKey).WithChildren(children).Build();
		sideBar.TreeItems.Add(item);
	}

	/// <summary>
	/// Turns each upload file into a hidden leaf under the root, selected by its NativeFileGuid.
	/// </summary>
	private List<PluginWeb_TreeItem> BuildFileItems(string parentId, HashSet<string> selectedIds)
	{
		FileBuildState state = new FileBuildState();
		state.selectedIds = selectedIds;
		state.parentId = parentId;
		return UploadModel().Files.Select(new Func<PluginWeb_File, PluginWeb_TreeItem>(state.CreateFileItem)).ToList();
	}

	private List<PluginWeb_TreeItem> BuildModelItems(string parentId, HashSet<string> selectedIds)
	{
		// The model tree lists the model's view sheet sets; views found in more than one set are marked.
		List<FilteredPluginData> sets = GetStoreAs<RevitProjectExporter>().GetSheetSetItems() ?? new List<FilteredPluginData>();
		TreeBuildState state = new TreeBuildState();
		state.owner = this;
		state.selectedIds = selectedIds;
		state.label = parentId;
		// Flattens the visible views of every set, groups them by the view object using
		// AccessData's default equality, keeps groups with more than one entry and takes each
		// key's Guid. Example: if view A is in sets S1 and S2 and view B is only in S1, ids yields
		// only A's Guid. The query is deferred and runs again each time it is enumerated.
		state.ids = sets.SelectMany(DelegateCache.Instance.GetChildren).GroupBy(DelegateCache.Instance.PassThrough).Where(DelegateCache.Instance.HasMultiple).Select(DelegateCache.Instance.GetGroupGuid);
		return sets.Select(state.BuildTreeItem).ToList();
	}

	/// <summary>
	/// Builds a view leaf that is hidden, parented to its set's Guid and selected when the view's
	/// Guid is pending.
	/// </summary>
	private PluginWeb_TreeItem BuildChildItem(AccessData item, string parentId, HashSet<string> selectedIds)
	{
		return new TreeItemBuilder(item.Guid, item.Name).WithHidden(true).WithSelected(selectedIds.Contains(item.Guid)).WithParentId(parentId).WithIconClass(TreeItemBuilder.TreeIconKey).Build();
	}

	/// <summary>
	/// An updated file goes through the same check as an added one, with ActiveView as the property
	/// and no original values.
	/// </summary>
	public override void OnFileUpdated(PluginWeb_File file)
	{
		OnFileAdded(file, Identifier2.ActiveView, null);
	}

	public override void OnFileAdded(PluginWeb_File file, Identifier2 propertyId, object originalValues)
	{
		FileUploadState state = new FileUploadState();
		state.action = propertyId;
		state.file = file;
		state.owner = this;
		state.service = GetStoreAs<RevitProjectExporter>();
		// The check reads the model's views, so it runs on Revit's thread; the page's call arrives
		// on a worker thread.
		ThreadHelper.Send(new Action(state.RunFileUpload), null);
	}

	/// <summary>
	/// Refuses family documents: it logs, shows a warning box with a single OK button whose
	/// callback does nothing, and returns false. Every other document returns true.
	/// </summary>
	public bool ValidateDocument(Document document)
	{
		if (document.IsFamilyDocument)
		{
			FileLogger.Debug(StringTable.kjf(1874172028), null);
			MessageBoxCommandData button = new MessageBoxCommandData();
			button.ButtonType = MessageBoxButtonType.Ok;
			button.Text = MessageCatalog.MessageTemplate001.Render();
			// The OK callback is created on the first refusal, cached in
			// DelegateCache.closeAction, and reused after that.
			button.Callback = DelegateCache.closeAction ?? (DelegateCache.closeAction = new Action(DelegateCache.Instance.Noop));
			MessageBoxService.ShowMessage(MessageCatalog.MessageTemplate141.Render(), MessageCatalog.MessageTemplate140.Render(), MessageBoxIconType2.Warning, () => { }, new MessageBoxCommandData[] { button });
			return false;
		}
		return true;
	}

	/// <summary>
	/// Reached through ThreadHelper.Send from OnSessionEnding.
	/// </summary>
	private void CloseWindow()
	{
		window.Close();
	}

	private sealed class UploadIdState
	{
		public UploadWindowPlugin owner;
		public long? fileSize;

		/// <summary>
		/// Skips both navigation and command-context registration when no window has been created.
		/// fileSize.Value is safe here only because OpenWindow has already checked it.
		/// </summary>
		internal void ShowUploadMessage()
		{
			if (owner.window != null)
			{
				// The path is the session id followed by a fixed suffix, and the size is sent as
				// its decimal string, so 2048 becomes "2048".
				string path = string.Concat(owner.GetSessionId(), StringTable.kjf(1874121952));
				owner.window.NavigateWithPath(path, StringTable.kjf(1874171984), fileSize.Value.ToString());
				owner.GetCommandRegistry().RegisterContext(owner.window);
			}
		}
	}

	private sealed class FileUploadState
	{
		public Identifier2 action;
		public PluginWeb_File file;
		public UploadWindowPlugin owner;
		public RevitProjectExporter service;

		/// <summary>
		/// When the exporter says the file should be uploaded for this property, MessageTemplate142
		/// is sent; otherwise an empty message is sent. Any exception is logged with the file name
		/// and replaced by MessageTemplate139. All three outcomes use the same fixed key.
		/// </summary>
		internal void RunFileUpload()
		{
			try
			{
				if (service.ShouldUploadFile(action, file))
				{
					owner.SendWarningForFile(file.NativeFileGuid, MessageCatalog.MessageTemplate142.Render(), StringTable.kjf(1874172148));
				}
				else
				{
					owner.SendWarningForFile(file.NativeFileGuid, string.Empty, StringTable.kjf(1874172148));
				}
			}
			catch (Exception ex)
			{
				FileLogger.Error(string.Concat(StringTable.kjf(1874172060), file?.FileName, StringTable.kjf(1874106913)), ex);
				owner.SendWarningForFile(file.NativeFileGuid, MessageCatalog.MessageTemplate139.Render(), StringTable.kjf(1874172148));
			}
		}
	}

	/// <summary>
	/// One instance serves every set in a model tree: label holds the root id used as each set's
	/// parent id, and ids holds the deferred duplicate-view query.
	/// </summary>
	private sealed class TreeBuildState
	{
		public UploadWindowPlugin owner;
		public HashSet<string> selectedIds;
		public string label;
		public IEnumerable<string> ids;

		internal PluginWeb_TreeItem BuildTreeItem(FilteredPluginData item)
		{
			ChildBuildState childState = new ChildBuildState();
			childState.parentState = this;
			childState.node = item;
			List<PluginWeb_TreeItem> children = childState.node.GetVisibleItems().Select(new Func<AccessData, PluginWeb_TreeItem>(childState.CreateChildItem)).ToList();
			// Each set becomes a non-expandable folder under the root with its visible views as
			// children. A new HashSet is built from ids for each set, so the duplicate query runs
			// once per set.
			return new TreeItemBuilder(childState.node.Guid, childState.node.Name).WithNotExpandable(true).WithParentId(label).WithIconClass(TreeItemBuilder.TreeFolderKey).WithChildren(children).Refresh().WithRightSideIconIfSelected(new HashSet<string>(ids), TreeItemBuilder.TreeSubtitleKey, new MessageCatalog.FormattedMessage(TreeItemBuilder.TreeTitleKey, Array.Empty<object>()).Render()).Build();
		}
	}

	/// <summary>
	/// Links one set to the shared tree state so that each view child gets the set's Guid as its
	/// parent id.
	/// </summary>
	private sealed class ChildBuildState
	{
		public FilteredPluginData node;
		public TreeBuildState parentState;

		internal PluginWeb_TreeItem CreateChildItem(AccessData item)
		{
			return parentState.owner.BuildChildItem(item, node.Guid, parentState.selectedIds);
		}
	}

	private sealed class FileBuildState
	{
		public HashSet<string> selectedIds;
		public string parentId;

		internal PluginWeb_TreeItem CreateFileItem(PluginWeb_File file)
		{
			return new TreeItemBuilder(file.NativeFileGuid, file.FileName).WithSelected(selectedIds.Contains(file.NativeFileGuid)).WithHidden(true).WithParentId(parentId).WithIconClass(TreeItemBuilder.TreeIconKey).Build();
		}
	}

	/// <summary>
	/// A single shared Instance whose methods serve as the LINQ callbacks for the duplicate-view
	/// query and as the refusal box's OK action.
	/// </summary>
	[Serializable]
	private sealed class DelegateCache
	{
		public static Func<FilteredPluginData, IEnumerable<AccessData>> childrenSelector;
		public static Func<AccessData, AccessData> identity;
		public static Func<IGrouping<AccessData, AccessData>, bool> hasDuplicates;
		public static Func<IGrouping<AccessData, AccessData>, string> groupKey;
		public static Action closeAction;
		public static Action emptyAction;
		public static readonly DelegateCache Instance = new DelegateCache();

		internal IEnumerable<AccessData> GetChildren(FilteredPluginData item)
		{
			return item.GetVisibleItems();
		}

		internal AccessData PassThrough(AccessData item)
		{
			return item;
		}

		/// <summary>
		/// Count() walks the whole group and returns true when the same view occurs two or more
		/// times across the sets.
		/// </summary>
		internal bool HasMultiple(IGrouping<AccessData, AccessData> group)
		{
			return group.Count() > 1;
		}

		internal string GetGroupGuid(IGrouping<AccessData, AccessData> group)
		{
			return group.Key.Guid;
		}

		internal void Noop()
		{
		}
	}
}
