/*
 * Builds one PluginWeb_TreeItem through chained setters, each of which writes a single property on
 * the wrapped instance and returns the builder. RefreshState derives the item's check state and
 * right-side count from its children's IsSelected flags compared with FileCount, so it belongs
 * after the children are attached and FileCount is set. Build hands back that same instance rather
 * than a copy, so builder calls made after Build still change the returned item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using ZalroRix.ArcHelper;

internal sealed class TreeItemBuilder
{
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

    /// <summary>
    /// Five icon class strings, each looked up once through Lang.Str when the type is first
    /// initialized and shared by every builder.
    /// </summary>
    public static string ConfigKeyOne = Lang.Str(IDs.IconFolderClass);
    public static string ConfigKeyTwo = Lang.Str(IDs.IconThumbnailClass);
    public static string ConfigKeyThree = Lang.Str(IDs.IconCameraClass);
    public static string ConfigKeyFour = Lang.Str(IDs.IconSceneClass);
    public static string ConfigKeyFive = Lang.Str(IDs.IconClassificationClass);

    public TreeItemBuilder AssignNewId()
    {
        // Guid.ToString() gives the default hyphenated 36-character form.
        Guid value = Guid.NewGuid();
        treeItem.Id = value.ToString();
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

    public TreeItemBuilder WithIsSelected(bool value)
    {
        treeItem.IsSelected = value;
        return this;
    }

    public TreeItemBuilder WithIsIndeterminate(bool value)
    {
        treeItem.IsIndeterminate = value;
        return this;
    }

    public TreeItemBuilder WithIsHidden(bool value)
    {
        treeItem.IsHidden = value;
        return this;
    }

    public TreeItemBuilder WithIsFolder(bool value)
    {
        treeItem.IsFolder = value;
        return this;
    }

    public TreeItemBuilder WithNotSelectable(bool value)
    {
        treeItem.NotSelectable = value;
        return this;
    }

    public TreeItemBuilder WithIsNotExpandable(bool value)
    {
        treeItem.IsNotExpandable = value;
        return this;
    }

    /// <summary>
    /// Appends to the list already held in Children, whereas WithChildren swaps in the given list
    /// reference.
    /// </summary>
    public TreeItemBuilder AddChild(PluginWeb_TreeItem value)
    {
        treeItem.Children.Add(value);
        return this;
    }

    public TreeItemBuilder WithChildren(List<PluginWeb_TreeItem> value)
    {
        treeItem.Children = value;
        return this;
    }

    public TreeItemBuilder RefreshState()
    {
        // Each step counts the children's IsSelected, never the item's own flag, so the order of
        // the three does not change the outcome. Example with FileCount 3: two selected children
        // give IsSelected false, IsIndeterminate true and RightSideLabel "2"; three give true,
        // false and "3".
        return SetIsSelected().SetIndeterminate().SetChildCount();
    }

    public TreeItemBuilder ApplyIconToMatchingChildren(HashSet<string> ids, string icon, string iconToolTip)
    {
        if (treeItem.Children != null)
        {
            // Only direct children are checked, the icon goes on this item, and nothing is cleared
            // when no child matches.
            if (treeItem.Children.Any(e => ids.Contains(e.Id)))
            {
                treeItem.RightSideIcon = icon;
                treeItem.RightSideIconToolTip = iconToolTip;
            }
        }
        return this;
    }

    public PluginWeb_TreeItem Build() => treeItem;

    private TreeItemBuilder SetChildCount()
    {
        var countSelectedChildren = treeItem.Children?.Count(e => e.IsSelected) ?? 0;
        // With no selected child the label is left as it was, so a value from WithRightSideLabel
        // survives.
        if (countSelectedChildren > 0)
        {
            treeItem.RightSideLabel = countSelectedChildren.ToString();
        }
        return this;
    }

    private TreeItemBuilder SetIsSelected()
    {
       // Compared with FileCount rather than Children.Count, so more selected children than
       // FileCount also leaves the item unselected; FileCount 0 or null Children always gives
       // false.
       if (HasFiles() && GetCountOfSelectedChildren() == treeItem.FileCount)
        {
            treeItem.IsSelected = true;
        }
        else
        {
            treeItem.IsSelected = false;
        }
        return this;
    }

    private TreeItemBuilder SetIndeterminate()
    {
        var countOfSelectedChildren = GetCountOfSelectedChildren();

        // True only strictly between none and all; with FileCount 0 it is always false.
        treeItem.IsIndeterminate = countOfSelectedChildren > 0 && countOfSelectedChildren < treeItem.FileCount;
        return this;
    }
    
    private bool HasFiles()
    {
        return treeItem.Children != null && treeItem.FileCount > 0;
    }

    private int GetCountOfSelectedChildren()
    {
        return treeItem.Children?.Count(e => e.IsSelected) ?? 0;
    }
}
