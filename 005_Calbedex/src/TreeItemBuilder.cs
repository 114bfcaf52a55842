/*
 * Builds one PluginWeb_TreeItem through chained setters that each change the wrapped item and
 * return the builder, and Build hands that same item out. UpdateSelectionState derives the item's
 * selected, indeterminate and count-label state from its children's IsSelected flags against
 * FileCount. SetIconForMatchedChildren sets a right-side icon when any child id is in a given set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class TreeItemBuilder
{
	/// <summary>
	/// Every setter writes to this one instance, and Build returns it rather than a copy, so later
	/// calls still change an item already built.
	/// </summary>
	private readonly PluginWeb_TreeItem item;

	public TreeItemBuilder()
	{
		item = new PluginWeb_TreeItem();
	}

	public TreeItemBuilder(string id, string label)
	{
		item = new PluginWeb_TreeItem { Id = id, Label = label };
	}

	public static string PresetText1 = StringLookup.sof(-603310326);

	public static string PresetText2 = StringLookup.sof(-603310124);

	public static string PresetText3 = StringLookup.sof(-603310175);

	public static string PresetText4 = StringLookup.sof(-603310166);

	public static string PresetText5 = StringLookup.sof(-603310151);

	/// <summary>
	/// Replaces any id with a fresh random GUID string.
	/// </summary>
	public TreeItemBuilder AssignNewId()
	{
		item.Id = Guid.NewGuid().ToString();
		return this;
	}

	public TreeItemBuilder WithId(string id)
	{
		item.Id = id;
		return this;
	}

	public TreeItemBuilder WithParentId(string parentId)
	{
		item.ParentId = parentId;
		return this;
	}

	public TreeItemBuilder WithIconClass(string iconClass)
	{
		item.IconClass = iconClass;
		return this;
	}

	public TreeItemBuilder WithLabel(string label)
	{
		item.Label = label;
		return this;
	}

	public TreeItemBuilder WithRightSideLabel(string rightSideLabel)
	{
		item.RightSideLabel = rightSideLabel;
		return this;
	}

	public TreeItemBuilder WithStartExpanded(bool startExpanded)
	{
		item.StartExpanded = startExpanded;
		return this;
	}

	public TreeItemBuilder WithIsSelected(bool isSelected)
	{
		item.IsSelected = isSelected;
		return this;
	}

	public TreeItemBuilder WithIsIndeterminate(bool isIndeterminate)
	{
		item.IsIndeterminate = isIndeterminate;
		return this;
	}

	public TreeItemBuilder WithIsHidden(bool isHidden)
	{
		item.IsHidden = isHidden;
		return this;
	}

	public TreeItemBuilder WithIsFolder(bool isFolder)
	{
		item.IsFolder = isFolder;
		return this;
	}

	public TreeItemBuilder WithNotSelectable(bool notSelectable)
	{
		item.NotSelectable = notSelectable;
		return this;
	}

	public TreeItemBuilder WithIsNotExpandable(bool isNotExpandable)
	{
		item.IsNotExpandable = isNotExpandable;
		return this;
	}

	public TreeItemBuilder WithChild(PluginWeb_TreeItem child)
	{
		item.Children.Add(child);
		return this;
	}

	/// <summary>
	/// Stores the list itself, so later WithChild calls add to the caller's list.
	/// </summary>
	public TreeItemBuilder WithChildren(List<PluginWeb_TreeItem> children)
	{
		item.Children = children;
		return this;
	}

	/// <summary>
	/// Worked case: FileCount 3 with 2 selected children gives IsSelected false, IsIndeterminate
	/// true and RightSideLabel "2".
	/// </summary>
	public TreeItemBuilder UpdateSelectionState()
	{
		UpdateIsSelected();
		UpdateIsIndeterminate();
		UpdateSelectedCountLabel();
		return this;
	}

	public TreeItemBuilder SetIconForMatchedChildren(HashSet<string> selectedIds, string icon, string toolTip)
	{
		if (item.Children != null)
		{
			// Both icon and tooltip are left untouched when no child matches or Children is null.
			if (item.Children.Any(child => selectedIds.Contains(child.Id)))
			{
				item.RightSideIcon = icon;
				item.RightSideIconToolTip = toolTip;
			}
		}
		return this;
	}

	public PluginWeb_TreeItem Build()
	{
		return item;
	}

	private TreeItemBuilder UpdateSelectedCountLabel()
	{
		// A count of zero leaves any label already set in place.
		int selectedCount = item.Children?.Count(child => child.IsSelected) ?? 0;
		if (selectedCount > 0)
		{
			item.RightSideLabel = selectedCount.ToString();
		}
		return this;
	}

	/// <summary>
	/// Compares selected children with FileCount, not with Children.Count. The result is false when
	/// FileCount is 0 or below.
	/// </summary>
	private TreeItemBuilder UpdateIsSelected()
	{
		item.IsSelected = HasFiles() && CountSelectedChildren() == item.FileCount;
		return this;
	}

	private TreeItemBuilder UpdateIsIndeterminate()
	{
		int selectedCount = CountSelectedChildren();
		item.IsIndeterminate = selectedCount > 0 && selectedCount < item.FileCount;
		return this;
	}

	private bool HasFiles()
	{
		return item.Children != null && item.FileCount > 0;
	}

	private int CountSelectedChildren()
	{
		return item.Children?.Count(child => child.IsSelected) ?? 0;
	}
}
