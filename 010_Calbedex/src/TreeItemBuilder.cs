/*
 * Builds one tree item through chained setters that each return the builder. It then derives the
 * parent's state from its direct children. The item is selected when exactly FileCount children
 * are selected. It is indeterminate when some, but fewer than FileCount, are selected. A
 * right-side label shows the selected count. FileCount is read but never set here, so it must be
 * set on the item before RefreshSelectionState is called.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Linq;

using Calbedex.Plugins.Core.Upload.RPC.Models;

#endregion

internal sealed class TreeItemBuilder
{
    /// <summary>
    /// Mutated in place by every setter; GetItem returns this same object, so later builder calls
    /// still change an item already handed out.
    /// </summary>
    private readonly PluginWeb_TreeItem _item;

    public TreeItemBuilder()
    {
        _item = new PluginWeb_TreeItem();
    }

    public TreeItemBuilder(string id, string label)
    {
        _item = new PluginWeb_TreeItem { Id = id, Label = label };
    }

    /// <summary>
    /// Looked up once, when the type is initialized.
    /// </summary>
    public static string EncodedValueOne = ResourceStrings.pjw(-834005184);
    public static string EncodedValueTwo = ResourceStrings.pjw(-834005090);
    public static string EncodedValueThree = ResourceStrings.pjw(-834005013);
    public static string EncodedValueFour = ResourceStrings.pjw(-834005024);
    public static string EncodedValueFive = ResourceStrings.pjw(-834005005);

    public TreeItemBuilder AssignNewId()
    {
        _item.Id = Guid.NewGuid().ToString();
        return this;
    }

    public TreeItemBuilder WithId(string id)
    {
        _item.Id = id;
        return this;
    }

    public TreeItemBuilder WithParentId(string parentId)
    {
        _item.ParentId = parentId;
        return this;
    }

    public TreeItemBuilder WithIconClass(string iconClass)
    {
        _item.IconClass = iconClass;
        return this;
    }

    public TreeItemBuilder WithLabel(string label)
    {
        _item.Label = label;
        return this;
    }

    public TreeItemBuilder WithRightSideLabel(string label)
    {
        _item.RightSideLabel = label;
        return this;
    }

    public TreeItemBuilder WithStartExpanded(bool value)
    {
        _item.StartExpanded = value;
        return this;
    }

    public TreeItemBuilder WithSelected(bool value)
    {
        _item.IsSelected = value;
        return this;
    }

    public TreeItemBuilder WithIndeterminate(bool value)
    {
        _item.IsIndeterminate = value;
        return this;
    }

    public TreeItemBuilder WithHidden(bool value)
    {
        _item.IsHidden = value;
        return this;
    }

    public TreeItemBuilder WithFolder(bool value)
    {
        _item.IsFolder = value;
        return this;
    }

    public TreeItemBuilder WithNotSelectable(bool value)
    {
        _item.NotSelectable = value;
        return this;
    }

    public TreeItemBuilder WithNotExpandable(bool value)
    {
        _item.IsNotExpandable = value;
        return this;
    }

    public TreeItemBuilder AddChild(PluginWeb_TreeItem child)
    {
        // Appends to whatever list Children holds, including one passed to WithChildren, so the
        // caller's list changes too.
        _item.Children.Add(child);
        return this;
    }

    public TreeItemBuilder WithChildren(List<PluginWeb_TreeItem> children)
    {
        // Keeps the caller's list by reference rather than copying it.
        _item.Children = children;
        return this;
    }

    public TreeItemBuilder RefreshSelectionState()
    {
        // Example: FileCount 3 with 2 selected children gives IsSelected false, IsIndeterminate
        // true and label "2"; with all 3 selected it gives true, false and "3".
        return UpdateParentSelection().UpdateParentIndeterminate().UpdateParentCounter();
    }

    public TreeItemBuilder MarkIconWhenIdMatched(
        HashSet<string> ids,
        string icon,
        string toolTip)
    {
        // With null Children nothing changes; when no child id matches, an icon set earlier is
        // kept, not cleared.
        if (_item.Children != null)
        {
            if (_item.Children.Any(i => ids.Contains(i.Id)))
            {
                _item.RightSideIcon = icon;
                _item.RightSideIconToolTip = toolTip;
            }
        }

        return this;
    }

    public PluginWeb_TreeItem GetItem()
    {
        return _item;
    }

    private TreeItemBuilder UpdateParentCounter()
    {
        var count =
            _item.Children?.Count(i => i.IsSelected) ?? 0;

        // With no selected children the right-side label keeps its previous value, including one
        // set by WithRightSideLabel.
        if (count > 0)
        {
            _item.RightSideLabel = count.ToString();
        }

        return this;
    }

    private TreeItemBuilder UpdateParentSelection()
    {
        // With FileCount 0 the item is never selected, even if every child is; more selected
        // children than FileCount also yields false.
        _item.IsSelected =
            HandleObjectSelection() && CountSelectedChildren() == _item.FileCount;

        return this;
    }

    private TreeItemBuilder UpdateParentIndeterminate()
    {
        var count = CountSelectedChildren();

        // Example: FileCount 4 with 1 selected child is indeterminate, while 0 or 4 selected is
        // not.
        _item.IsIndeterminate = count > 0 && count < _item.FileCount;

        return this;
    }

    private bool HandleObjectSelection()
    {
        return _item.Children != null && _item.FileCount > 0;
    }

    private int CountSelectedChildren()
    {
        // Counts only direct children, not deeper descendants; null Children counts as zero.
        return _item.Children?.Count(i => i.IsSelected) ?? 0;
    }
}
