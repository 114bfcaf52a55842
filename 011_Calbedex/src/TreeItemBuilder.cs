using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Linq;
using System;

internal sealed class TreeItemBuilder
{
    /// <summary>
    /// The builder mutates and hands back this one instance, so Build returns the same object on
    /// every call and later With calls change an item already built.
    /// </summary>
    private readonly PluginWeb_TreeItem _item;

    public TreeItemBuilder()
    {
        _item = new PluginWeb_TreeItem();
    }

    public TreeItemBuilder(string id, string name)
    {
        _item = new PluginWeb_TreeItem { Id = id, Label = name };
    }

    public static string EncodedKeyOne = CommandNamespaces.cry(1319957865);
    public static string EncodedKeyTwo = CommandNamespaces.cry(1319957943);
    public static string EncodedKeyThree = CommandNamespaces.cry(1319957954);
    public static string EncodedKeyFour = CommandNamespaces.cry(1319957961);
    public static string EncodedKeyFive = CommandNamespaces.cry(1319957978);

    public TreeItemBuilder AssignNewId()
    {
        var id = Guid.NewGuid();
        _item.Id = id.ToString();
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

    public TreeItemBuilder WithRightSideLabel(string rightSideLabel)
    {
        _item.RightSideLabel = rightSideLabel;
        return this;
    }

    public TreeItemBuilder WithStartExpanded(bool startExpanded)
    {
        _item.StartExpanded = startExpanded;
        return this;
    }
    public TreeItemBuilder WithSelected(bool isSelected)
    {
        _item.IsSelected = isSelected;
        return this;
    }
    public TreeItemBuilder WithIndeterminate(bool isIndeterminate)
    {
        _item.IsIndeterminate = isIndeterminate;
        return this;
    }
    public TreeItemBuilder WithHidden(bool isHidden)
    {
        _item.IsHidden = isHidden;
        return this;
    }
    public TreeItemBuilder WithFolder(bool isFolder)
    {
        _item.IsFolder = isFolder;
        return this;
    }
    public TreeItemBuilder WithNotSelectable(bool notSelectable)
    {
        _item.NotSelectable = notSelectable;
        return this;
    }
    public TreeItemBuilder WithNotExpandable(bool isNotExpandable)
    {
        _item.IsNotExpandable = isNotExpandable;
        return this;
    }
    public TreeItemBuilder AddChild(PluginWeb_TreeItem child)
    {
        // Assumes PluginWeb_TreeItem creates Children itself; after WithChildren(null) this
        // throws.
        _item.Children.Add(child);
        return this;
    }
    public TreeItemBuilder WithChildren(List<PluginWeb_TreeItem> children)
    {
        _item.Children = children;
        return this;
    }
    /// <summary>
    /// Order matters: the count label is written last so it replaces any RightSideLabel set
    /// earlier, but only when at least one child is selected.
    /// </summary>
    public TreeItemBuilder UpdateSelectionState()
    {
        SetSelectionLogic()
        .SetIndeterminateSelectionLogic()
        .SetChildrenCountInLabel();

        return this;
    }

    /// <summary>
    /// Flags the item when any direct child id is in the set; grandchildren are not checked, and a
    /// null set throws.
    /// </summary>
    public TreeItemBuilder MarkSelectedItems(HashSet<string> simulatedProductList, string icon, string toolTip)
    {
        if (_item.Children != null)
        {
            if (_item.Children.Any(c => simulatedProductList.Contains(c.Id)))
            {
                _item.RightSideIcon = icon;
                _item.RightSideIconToolTip = toolTip;
            }
        }
        return this;
    }

    public PluginWeb_TreeItem Build()
    {
        return _item;
    }

    // ###Private Functions####
    /// <summary>
    /// Apply a count of selected child items.
    /// </summary>
    private TreeItemBuilder SetChildrenCountInLabel()
    {
        // Counts direct children only, so a folder with 3 of 5 selected children shows "3".
        int count = _item.Children?.Count(c => c.IsSelected == true) ?? 0;

        if (count > 0)
        {
            _item.RightSideLabel = count.ToString();
        }

        return this;
    }


    private TreeItemBuilder SetSelectionLogic()
    {
        // Compares direct selected children with FileCount, so the item is selected only when the
        // two match, e.g. 4 of FileCount 4, and never when FileCount is 0.
        _item.IsSelected = IsAnyFileLeafs() && GetNoOfChildrenSelected() == _item.FileCount;
        return this;
    }

    private TreeItemBuilder SetIndeterminateSelectionLogic()
    {
        int noOfChildrenSelected = GetNoOfChildrenSelected();

        // Partial state lies strictly between none and all: with FileCount 4, counts 1 to 3 give
        // true, while 0 or 4 give false.
        _item.IsIndeterminate = noOfChildrenSelected > 0 && noOfChildrenSelected < _item.FileCount;

        return this;
    }

    /// <summary>
    /// Whether item nested as any file items as leaf nodes under it.
    /// </summary>
    private bool IsAnyFileLeafs()
    {
        return _item.Children != null && _item.FileCount > 0;
    }

    private int GetNoOfChildrenSelected()
    {
        return _item.Children?.Count(i => i.IsSelected) ?? 0;
    }
}
