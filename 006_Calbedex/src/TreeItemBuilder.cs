/*
 * Fluent builder around one PluginWeb_TreeItem. Each With method sets one field and returns the
 * builder for chaining. GetItem hands out the same live object, so later builder calls still
 * change it. RefreshState derives the item's selected flag, indeterminate flag and count label by
 * comparing how many children are selected with FileCount.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;
using System.Linq;

internal sealed class TreeItemBuilder
{
	public static string LookupKeyOne = "upload";

	public static string LookupKeyTwo = "uploadFrom";

	public static string LookupKeyThree = "thisProject";

	public static string LookupKeyFour = "revitFile";

	public static string LookupKeyFive = "currentDocument";

	private readonly PluginWeb_TreeItem treeItem;

	public TreeItemBuilder()
	{
		treeItem = new PluginWeb_TreeItem();
	}

	public TreeItemBuilder(string id, string label)
	{
		treeItem = new PluginWeb_TreeItem
		{
			Id = id,
			Label = label
		};
	}

	public TreeItemBuilder AssignNewId()
	{
		// Overwrites any id given to the constructor with a fresh random GUID string.
		treeItem.Id = System.Guid.NewGuid().ToString();
		return this;
	}

	public TreeItemBuilder WithId(string value)
	{
		treeItem.Id = value;
		return this;
	}

	public TreeItemBuilder WithParentId(string value)
	{
		treeItem.ParentId = value;
		return this;
	}

	public TreeItemBuilder WithIconClass(string value)
	{
		treeItem.IconClass = value;
		return this;
	}

	public TreeItemBuilder WithLabel(string value)
	{
		treeItem.Label = value;
		return this;
	}

	public TreeItemBuilder WithRightSideLabel(string value)
	{
		treeItem.RightSideLabel = value;
		return this;
	}

	public TreeItemBuilder WithStartExpanded(bool value)
	{
		treeItem.StartExpanded = value;
		return this;
	}

	public TreeItemBuilder WithSelected(bool value)
	{
		treeItem.IsSelected = value;
		return this;
	}

	public TreeItemBuilder WithIndeterminate(bool value)
	{
		treeItem.IsIndeterminate = value;
		return this;
	}

	public TreeItemBuilder WithHidden(bool value)
	{
		treeItem.IsHidden = value;
		return this;
	}

	public TreeItemBuilder WithFolder(bool value)
	{
		treeItem.IsFolder = value;
		return this;
	}

	public TreeItemBuilder WithNotSelectable(bool value)
	{
		treeItem.NotSelectable = value;
		return this;
	}

	public TreeItemBuilder WithNotExpandable(bool value)
	{
		treeItem.IsNotExpandable = value;
		return this;
	}

	public TreeItemBuilder AddChild(PluginWeb_TreeItem value)
	{
		treeItem.Children.Add(value);
		return this;
	}

	public TreeItemBuilder WithChildren(List<PluginWeb_TreeItem> value)
	{
		// Stores the caller's list itself, so later AddChild calls append to that same list.
		treeItem.Children = value;
		return this;
	}

	public TreeItemBuilder RefreshState()
	{
		// Each step reads only the children and FileCount, not values the other steps write. With
		// FileCount 5, three selected children give IsSelected false, IsIndeterminate true and
		// label "3". Five give true, false and "5". Zero give false and false and leave the label
		// as it was.
		SetAllItemsSelected();
		SetIsIndeterminateData();
		SetTotalChildItemsSelectedData();
		return this;
	}

	public TreeItemBuilder MarkRightSideIconIfAnyMatch(HashSet<string> selectedItems, string icon, string iconToolTip)
	{
		// When no child matches, the existing icon and tooltip are kept, not cleared.
		if (treeItem.Children != null && treeItem.Children.Any((PluginWeb_TreeItem t) => selectedItems.Contains(t.Id)))
		{
			treeItem.RightSideIcon = icon;
			treeItem.RightSideIconToolTip = iconToolTip;
		}
		return this;
	}

	public PluginWeb_TreeItem GetItem()
	{
		return treeItem;
	}

	private TreeItemBuilder SetTotalChildItemsSelectedData()
	{
		int selectedCount = treeItem.Children?.Count((PluginWeb_TreeItem t) => t.IsSelected) ?? 0;
		if (selectedCount > 0)
		{
			treeItem.RightSideLabel = selectedCount.ToString();
		}
		return this;
	}

	private TreeItemBuilder SetAllItemsSelected()
	{
		// IsAnyItemSelected only checks that children exist and FileCount is positive, so
		// FileCount 0 leaves the item unselected even though the selected count of 0 equals it.
		treeItem.IsSelected = IsAnyItemSelected() && TotalChildItemsSelectedCount() == treeItem.FileCount;
		return this;
	}

	private TreeItemBuilder SetIsIndeterminateData()
	{
		int selectedCount = TotalChildItemsSelectedCount();
		// The item is indeterminate only while the selected count lies strictly between zero and
		// FileCount.
		treeItem.IsIndeterminate = selectedCount > 0 && selectedCount < treeItem.FileCount;
		return this;
	}

	private bool IsAnyItemSelected()
	{
		return treeItem.Children != null && treeItem.FileCount > 0;
	}

	private int TotalChildItemsSelectedCount()
	{
		return treeItem.Children?.Count((PluginWeb_TreeItem t) => t.IsSelected) ?? 0;
	}
}
