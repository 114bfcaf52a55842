using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Fluent builder for tree items.
/// </summary>
internal sealed class TreeItemBuilder
{
	/// <summary>
	/// All setters write straight into this one instance and Build hands it out, so calls made
	/// after Build still change the returned item.
	/// </summary>
	private readonly Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_TreeItem item;

	#region Constructors

	/// <summary>
	/// Instantiates new Item.
	/// </summary>
	public TreeItemBuilder() => item = new Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_TreeItem();

	/// <summary>
	/// Instantiates new tree item and sets its ID and main displayed label.
	/// </summary>
	/// <param name="id">unique ID</param>
	/// <param name="label">Label displayed</param>
	public TreeItemBuilder(string id, string label) => item = new Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_TreeItem { Id = id, Label = label };

	#endregion Constructors

	#region fields

	public static string TextOne = ResourceStringLoader.LookupString(1372570776);
	public static string TextTwo = ResourceStringLoader.LookupString(1372570694);
	public static string TextThree = ResourceStringLoader.LookupString(1372570675);
	public static string TextFour = ResourceStringLoader.LookupString(1372570680);
	public static string TextFive = ResourceStringLoader.LookupString(1372570667);

	#endregion

	#region Public methods

	/// <summary>
	/// Sets a new Guid as the id for the item.
	/// </summary>
	/// <returns>this object</returns>
	public TreeItemBuilder AssignNewId()
	{
		// Each call draws a fresh Guid, so two calls give the item two different ids; the last one
		// wins.
		Guid guid = Guid.NewGuid();
		item.Id = guid.ToString();
		return this;
	}

	/// <summary>
	/// Sets the id for this tree item.
	/// </summary>
	/// <returns>this object</returns>
	public TreeItemBuilder SetId(string id)
	{
		item.Id = id;
		return this;
	}

	/// <summary>
	/// Sets the parent Id for this tree item.
	/// </summary>
	/// <returns>this object</returns>
	public TreeItemBuilder SetParentId(string parentId)
	{
		item.ParentId = parentId;
		return this;
	}

	/// <summary>
	/// Sets the icon class used for the current Item.
	/// </summary>
	/// <param name="iconClass"></param>
	/// <returns>this object</returns>
	public TreeItemBuilder SetIconClass(string iconClass)
	{
		item.IconClass = iconClass;
		return this;
	}

	/// <summary>
	/// Sets the main label for this tree item. Changes the label previously set for the current Item.
	/// </summary>
	/// <param name="label"></param>
	/// <returns>this object</returns>
	public TreeItemBuilder SetLabel(string label)
	{
		item.Label = label;
		return this;
	}

	/// <summary>
	/// Sets a label that will be displayed on the right side of the item in the list. Changes the value previously set for the current Item.
	/// </summary>
	/// <param name="rightSideLabel"></param>
	/// <returns>this object</returns>
	public TreeItemBuilder SetRightSideLabel(string rightSideLabel)
	{
		item.RightSideLabel = rightSideLabel;
		return this;
	}

	/// <summary>
	/// Sets a flag whether this item should be expanded by default. Changes the flag previously set for the current Item.
	/// </summary>
	/// <param name="startedExpanded"></param>
	/// <returns>this object</returns>
	public TreeItemBuilder SetStartExpanded(bool startedExpanded)
	{
		item.StartExpanded = startedExpanded;
		return this;
	}

	/// <summary>
	/// Sets whether this tree item is selected. Changes the flag previously set for the current Item.
	/// </summary>
	/// <returns>this object</returns>
	public TreeItemBuilder SetSelected(bool isSelected)
	{
		item.IsSelected = isSelected;
		return this;
	}

	/// <summary>
	/// Sets whether this tree item is in an indeterminate state. In that case, it will be displayed in a partially selected state. Changes the flag previously set for the current Item.
	/// </summary>
	/// <param name="isIndeterminate"></param>
	/// <returns>this object</returns>
	public TreeItemBuilder SetIndeterminate(bool isIndeterminate)
	{
		item.IsIndeterminate = isIndeterminate;
		return this;
	}

	/// <summary>
	/// Sets whether this tree item is shown in the list or not. Changes the flag previously set for the current Item.
	/// </summary>
	/// <param name="isHidden"></param>
	/// <returns>this object</returns>
	public TreeItemBuilder SetHidden(bool isHidden)
	{
		item.IsHidden = isHidden;
		return this;
	}

	/// <summary>
	/// Sets whether this tree item will be represented as a folder. Changes the flag previously set for the current Item.
	/// </summary>
	/// <param name="isFolder"></param>
	/// <returns>this object</returns>
	public TreeItemBuilder SetFolder(bool isFolder)
	{
		item.IsFolder = isFolder;
		return this;
	}

	/// <summary>
	/// Sets whether this tree item is selectable or not.
	/// </summary>
	/// <param name="notSelectable"></param>
	/// <returns>this object</returns>
	public TreeItemBuilder SetNotSelectable(bool notSelectable)
	{
		item.NotSelectable = notSelectable;
		return this;
	}

	/// <summary>
	/// Sets whether this tree item is expandable to show children.
	/// </summary>
	/// <param name="isNotExpandable"></param>
	/// <returns>this object</returns>
	public TreeItemBuilder SetNotExpandable(bool isNotExpandable)
	{
		item.IsNotExpandable = isNotExpandable;
		return this;
	}

	/// <summary>
	/// Adds a child (sub-element) to this Item.
	/// </summary>
	/// <param name="child"></param>
	/// <returns>this object</returns>
	public TreeItemBuilder AddChild(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_TreeItem child)
	{
		// Appends to the existing Children list; after SetChildren this is the caller's own list,
		// which therefore grows too.
		item.Children.Add(child);
		return this;
	}

	/// <summary>
	/// Sets a collection of children as the full list of children of this Item, replacing any previous children.
	/// </summary>
	/// <param name="children">Collection to use</param>
	/// <returns>this object</returns>
	public TreeItemBuilder SetChildren(List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_TreeItem> children)
	{
		// Keeps the given list itself rather than a copy; passing null makes RefreshState throw
		// when it counts children.
		item.Children = children;
		return this;
	}

	/// <summary>
	/// Sets the selection state of this tree item based on its children, and shows the number of selected children as the right side label.
	/// </summary>
	/// <returns>this object</returns>
	public TreeItemBuilder RefreshState()
	{
		// Selection is decided before the indeterminate flag, and both compare the selected-child
		// count with FileCount, not with Children.Count. With FileCount 4 and 2 children selected
		// the node is unselected and indeterminate; with 4 of 4 it is selected and not
		// indeterminate.
		UpdateSelection();
		UpdateIndeterminate();
		// The label is set only when at least one child is selected; with none, any right side
		// label set earlier is kept as it was.
		UpdateRightSideLabel();
		return this;
	}

	/// <summary>
	/// Sets an image used on the right side of the displayed list item when any direct child of this object is in the given set.
	/// </summary>
	/// <param name="addedInProjectGuids">The set of already existing items</param>
	/// <param name="rightSideIcon">the URL for the image to display</param>
	/// <param name="hoverTip">Tooltip to display</param>
	/// <returns>this object</returns>
	public TreeItemBuilder MarkMatchingWithIcon(HashSet<string> addedInProjectGuids, string rightSideIcon, string hoverTip)
	{
		// A null child list leaves the icon and tooltip untouched, and so does a match-free list.
		if (item.Children != null)
		{
			// Only direct children are compared by Id; deeper descendants never trigger the icon.
			if (item.Children.Any(arg => addedInProjectGuids.Contains(arg.Id)))
			{
				item.RightSideIcon = rightSideIcon;
				item.RightSideIconToolTip = hoverTip;
			}
		}
		return this;
	}

	/// <summary>
	/// Gets the built tree item.
	/// </summary>
	/// <returns></returns>
	public Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_TreeItem Build() => item;

	#endregion

	#region Private methods

	/// <summary>
	/// Shows the number of selected children as the right side label, if there are any.
	/// </summary>
	/// <returns></returns>
	private TreeItemBuilder UpdateRightSideLabel()
	{
		// Counts direct children only, so a folder child counts as one however many files it
		// holds.
		int count = item.Children?.Count(arg => arg.IsSelected) ?? 0;
		if (count > 0)
		{
			item.RightSideLabel = count.ToString();
		}
		return this;
	}

	/// <summary>
	/// Selected if there are files and all of them are selected.
	/// </summary>
	/// <returns></returns>
	private TreeItemBuilder UpdateSelection() => (item.IsSelected = (HasFiles() && (CountSelectedChildren() == item.FileCount)), this).Item2;

	/// <summary>
	/// If this node is in an indeterminate state. Occurs when not all children are selected.
	/// </summary>
	/// <returns></returns>
	private TreeItemBuilder UpdateIndeterminate() => (item.IsIndeterminate = (CountSelectedChildren() is int m && m > 0 && (m < item.FileCount)), this).Item2;

	/// <summary>
	/// Has any FileCount
	/// </summary>
	/// <returns></returns>
	private bool HasFiles() => item.Children != null && item.FileCount > 0;

	/// <summary>
	/// Number of children selected.
	/// </summary>
	/// <returns></returns>
	private int CountSelectedChildren() => item.Children?.Count(arg => arg.IsSelected) ?? 0;

	#endregion
}
