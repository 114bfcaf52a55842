using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// A builder for <see cref="PluginWeb_TreeItem"/>.
/// </summary>
internal sealed class TreeItemBuilder
{
    /// <summary>
    /// Constructs a TreeItemBuilder.
    /// </summary>
    public TreeItemBuilder()
    {
        _treeItem = new PluginWeb_TreeItem();
    }

    /// <summary>
    /// Constructs a TreeItemBuilder with the specified id and label.
    /// </summary>
    /// <param name="id">The node (element) id.</param>
    /// <param name="label">The node (element) label shown in the UI.</param>
    public TreeItemBuilder(string id, string? label)
    {
        _treeItem = new PluginWeb_TreeItem
        {
            Id = id,
            Label = label
        };
    }

    /// <summary>
    /// These keys are read from the string table once, when the class is first used, and shared by
    /// every builder.
    /// </summary>
    public static string TreeTitleKey = StringTable.Get(-1170377647);
    public static string TreeSubtitleKey = StringTable.Get(-1170377497);
    public static string TreeIconKey = StringTable.Get(-1170377476);
    public static string TreeFolderKey = StringTable.Get(-1170377487);
    public static string TreeFileKey = StringTable.Get(-1170377532);

    private readonly PluginWeb_TreeItem _treeItem;

    /// <summary>
    /// Updates the selected state, the indeterminate flag and the right side label from the children.
    /// </summary>
    /// <returns>A builder instance so that the other methods can be chained together.</returns>
    public TreeItemBuilder Refresh()
    {
        AssignSelectedState();
        AssignIndeterminateState();
        AssignRightSideLabelFromChildren();
        return this;
    }

    /// <summary>
    /// Sets a RandomGuid as the Id
    /// </summary>
    /// <returns>A builder instance so that the other methods can be chained together.</returns>
    public TreeItemBuilder WithNewId()
    {
        // Each call replaces any earlier id with a new random GUID string.
        _treeItem.Id = Guid.NewGuid().ToString();
        return this;
    }

    /// <summary>
    /// Sets the Id of the item.
    /// </summary>
    /// <param name="id">The node (element) id.</param>
    /// <returns>A builder instance so that the other methods can be chained together.</returns>
    public TreeItemBuilder WithId(string id)
    {
        _treeItem.Id = id;
        return this;
    }

    /// <summary>
    /// Sets the ParentId - used if the element has a parent in the tree.
    /// </summary>
    /// <param name="parentId">The parent element id.</param>
    /// <returns>A builder instance so that the other methods can be chained together.</returns>
    public TreeItemBuilder WithParentId(string parentId)
    {
        _treeItem.ParentId = parentId;
        return this;
    }

    /// <summary>
    /// Optionally specify the icon class.
    /// </summary>
    /// <param name="iconClass">The icon class.</param>
    /// <returns>A builder instance so that the other methods can be chained together.</returns>
    public TreeItemBuilder WithIconClass(string? iconClass)
    {
        _treeItem.IconClass = iconClass;
        return this;
    }

    /// <summary>
    /// The label shown in the tree for the item.
    /// </summary>
    /// <param name="label">The label of the node (element).</param>
    /// <returns>A builder instance so that the other methods can be chained together.</returns>
    public TreeItemBuilder WithLabel(string? label)
    {
        _treeItem.Label = label;
        return this;
    }

    /// <summary>
    /// Optionally add right side/aligned label.
    /// </summary>
    /// <param name="rightSideLabel">The right side label.</param>
    /// <returns>A builder instance so that the other methods can be chained together.</returns>
    public TreeItemBuilder WithRightSideLabel(string? rightSideLabel)
    {
        _treeItem.RightSideLabel = rightSideLabel;
        return this;
    }

    /// <summary>
    /// Set startExpanded to true.
    /// </summary>
    /// <param name="startExpanded">Boolean that determines if the treeitem should be started expanded.</param>
    /// <returns>A builder instance so that the other methods can be chained together.</returns>
    public TreeItemBuilder WithStartExpanded(bool startExpanded)
    {
        _treeItem.StartExpanded = startExpanded;
        return this;
    }

    /// <summary>
    /// Set the selected state of the item.
    /// </summary>
    /// <param name="isSelected">The value of the select state.</param>
    /// <returns>A builder instance so that the other methods can be chained together.</returns>
    public TreeItemBuilder WithSelected(bool isSelected)
    {
        _treeItem.IsSelected = isSelected;
        return this;
    }

    /// <summary>
    /// Se the indeterminate flag to true.
    /// </summary>
    /// <param name="isIndeterminate">The indeterminate flag.</param>
    /// <returns>A builder instance so that the other methods can be chained together.</returns>
    public TreeItemBuilder WithIndeterminate(bool isIndeterminate)
    {
        _treeItem.IsIndeterminate = isIndeterminate;
        return this;
    }

    /// <summary>
    /// Set a boolean to true that informs Calbedex Workplace that the item should not be shown in the model.
    /// </summary>
    /// <param name="isHidden">The is hidden flag.</param>
    /// <returns>A builder instance so that the other methods can be chained together.</returns>
    public TreeItemBuilder WithHidden(bool isHidden)
    {
        _treeItem.IsHidden = isHidden;
        return this;
    }

    /// <summary>
    /// Set a boolean to true that informs Calbedex Workplace that the item is a Folder and should be displayed with a Foldericon.
    /// </summary>
    /// <param name="isFolder">The value of the folder flag.</param>
    /// <returns>A builder instance so that the other methods can be chained together.</returns>
    public TreeItemBuilder WithFolderFlag(bool isFolder)
    {
        _treeItem.IsFolder = isFolder;
        return this;
    }

    /// <summary>
    /// Set a boolean to true that informs Calbedex Workplace that the item is not selectable, that it is just an item that is part of the tree e.g. in an information or explanatory role.
    /// </summary>
    /// <param name="notSelectable">The not selectable flag.</param>
    /// <returns>A builder instance so that the other methods can be chained together.</returns>
    public TreeItemBuilder WithNotSelectable(bool notSelectable)
    {
        _treeItem.NotSelectable = notSelectable;
        return this;
    }

    /// <summary>
    /// Set a boolean to true that informs Calbedex Workplace that the item is not possible to expand even if the item has children.
    /// </summary>
    /// <param name="isNotExpandable">The not expandable flag.</param>
    /// <returns>A builder instance so that the other methods can be chained together.</returns>
    public TreeItemBuilder WithNotExpandable(bool isNotExpandable)
    {
        _treeItem.IsNotExpandable = isNotExpandable;
        return this;
    }

    /// <summary>
    /// Adds a child <see cref="PluginWeb_TreeItem"/>
    /// </summary>
    /// <param name="pluginWebTreeItem">The child item to add.</param>
    /// <returns>A builder instance so that the other methods can be chained together.</returns>
    public TreeItemBuilder AddChild(PluginWeb_TreeItem pluginWebTreeItem)
    {
        // Adds to the existing list, so this needs Children to be non-null. That may not hold
        // after WithChildren(null).
        _treeItem.Children.Add(pluginWebTreeItem);
        return this;
    }

    /// <summary>
    /// Sets the Children <see cref="PluginWeb_TreeItem"/>
    /// </summary>
    /// <param name="pluginWebTreeItems">The child items to set.</param>
    /// <returns>A builder instance so that the other methods can be chained together.</returns>
    public TreeItemBuilder WithChildren(List<PluginWeb_TreeItem>? pluginWebTreeItems)
    {
        _treeItem.Children = pluginWebTreeItems;
        return this;
    }

    /// <summary>
    /// Check if any child in the tree is contained in the supplied datasystemIDs hashset.
    /// If yes, then set the right side icon and its tooltip.
    /// </summary>
    /// <param name="datasystemIdInModel">The datasystemIDs hashset.</param>
    /// <param name="rightSideIcon">The image data to present as right side icon</param>
    /// <param name="rightSideIconTooltip">The tooltip to present at the right side icon</param>
    /// <returns>A builder instance so that the other methods can be chained together.</returns>
    public TreeItemBuilder WithRightSideIconIfSelected(HashSet<string> datasystemIdInModel, string rightSideIcon, string rightSideIconTooltip)
    {
        // A null child list leaves the icon and tooltip as they were; only direct children are
        // checked, not deeper levels. An icon set earlier is never cleared here.
        if (_treeItem.Children is not null && _treeItem.Children.Any(i => datasystemIdInModel.Contains(i.Id)))
        {
            _treeItem.RightSideIcon = rightSideIcon;
            _treeItem.RightSideIconToolTip = rightSideIconTooltip;
        }

        return this;
    }

    /// <summary>
    /// Get the assembled <see cref="PluginWeb_TreeItem"/>
    /// </summary>
    /// <returns>The assembled tree item.</returns>
    public PluginWeb_TreeItem Build()
    {
        // Returns the same instance every time, so more builder calls after Build still change the
        // returned item.
        return _treeItem;
    }

    /// <summary>
    /// Get the number of selected children to show in righthand side and also
    /// assign it.
    /// </summary>
    /// <returns>A builder instance so that the other methods can be chained together.</returns>
    private TreeItemBuilder AssignRightSideLabelFromChildren()
    {
        // The label is left alone when no child is selected, so a value set earlier stays. For
        // example, 3 of 5 selected children gives "3".
        int nChildren = _treeItem.Children?.Count(i => i.IsSelected) ?? 0;
        if (nChildren > 0)
        {
            _treeItem.RightSideLabel = nChildren.ToString();
        }
        return this;
    }

    // The item is selected when it has files and all of them are selected
    private TreeItemBuilder AssignSelectedState()
    {
        // For example, FileCount 4 with 4 selected children is selected; 3 selected is not.
        _treeItem.IsSelected = HasFiles() && CountSelectedChildren() == _treeItem.FileCount;
        return this;
    }

    /// <summary>
    /// Indeterminate means some but not all are selected. For example, FileCount 4 with 2 selected
    /// gives true; 0 or 4 selected gives false. If the selected count is above FileCount, the flag
    /// is false.
    /// </summary>
    private TreeItemBuilder AssignIndeterminateState()
    {
        int nSelected = CountSelectedChildren();
        _treeItem.IsIndeterminate = nSelected > 0 && nSelected < _treeItem.FileCount;
        return this;
    }

    private bool HasFiles()
    {
        return _treeItem.Children != null && _treeItem.FileCount > 0;
    }

    /// <summary>
    /// Counts only direct children whose IsSelected is already set; grandchildren count only
    /// through their own parent's state, so child items should be refreshed first.
    /// </summary>
    private int CountSelectedChildren()
    {
        return _treeItem.Children?.Count(i => i.IsSelected) ?? 0;
    }
}
