/*
 * Builds one PluginWeb_TreeItem through chained setters, each of which changes the same wrapped
 * node and returns the builder, so Build hands back that node itself rather than a copy.
 * RefreshState sets the node's selected state, partial-selection state and right-side count label
 * by comparing how many of its Children are selected with its FileCount.
 * SetRightSideIconIfAnyMatch puts an icon on the node when any child id appears in a given set.
 * The derived values read the children's IsSelected flags, so child nodes should be finished and
 * refreshed before their parent.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;
using System.Linq;

internal sealed class TreeItemBuilder
{
    readonly PluginWeb_TreeItem _calbedexNode;

    /// <summary>
    /// Leaves Id and Label unset, so call WithId or WithNewId afterwards if the node needs an
    /// identity.
    /// </summary>
    public TreeItemBuilder()
    {
        _calbedexNode = new PluginWeb_TreeItem();
    }

    public TreeItemBuilder(string id, string label)
    {
        _calbedexNode = new PluginWeb_TreeItem()
        {
            Id = id,
            Label = label,
        };
    }

    public static string MODEL_IN_STAGE_ICON = "CALBEDEX_SUL_ICON_M_IN_STAGE";

    public static string MODEL_DOING_UPGRADE_ICON = "CALBEDEX_SUL_ICON_M_DOING_UPGRADE";
    public static string MODEL_CAN_NOT_UPGRADE_ICON = "CALBEDEX_SUL_ICON_M_CAN_NOT_UPGRADE";

    public static string MODEL_UPGRADE_DONE_ICON = "CALBEDEX_SUL_ICON_M_UPGRADE_DONE";
    public static string MODEL_STATUS_ICON = "";

    public TreeItemBuilder WithNewId()
    {
        _calbedexNode.Id = System.Guid.NewGuid().ToString();
        return this;
    }
    public TreeItemBuilder WithId(string id)
    {
        _calbedexNode.Id = id;
        return this;
    }

    public TreeItemBuilder WithParentId(string parentId)
    {
        _calbedexNode.ParentId = parentId;
        return this;
    }
    public TreeItemBuilder WithIconClass(string iconClass)
    {
        _calbedexNode.IconClass = iconClass;
        return this;
    }
    public TreeItemBuilder WithLabel(string label)
    {
        _calbedexNode.Label = label;
        return this;
    }
    public TreeItemBuilder WithRightSideLabel(string rightSideLabel)
    {
        _calbedexNode.RightSideLabel = rightSideLabel;
        return this;
    }
    public TreeItemBuilder WithStartExpanded(bool startExpanded)
    {
        _calbedexNode.StartExpanded = startExpanded;
        return this;
    }
    public TreeItemBuilder WithSelected(bool isSelected)
    {
        _calbedexNode.IsSelected = isSelected;
        return this;
    }
    public TreeItemBuilder WithIndeterminate(bool isIndeterminate)
    {
        _calbedexNode.IsIndeterminate = isIndeterminate;
        return this;
    }
    public TreeItemBuilder WithHidden(bool isHidden)
    {
        _calbedexNode.IsHidden = isHidden;
        return this;
    }
    public TreeItemBuilder WithFolder(bool isFolder)
    {
        _calbedexNode.IsFolder = isFolder;
        return this;
    }
    public TreeItemBuilder WithNotSelectable(bool notSelectable)
    {
        _calbedexNode.NotSelectable = notSelectable;
        return this;
    }
    public TreeItemBuilder WithNotExpandable(bool isNotExpandable)
    {
        _calbedexNode.IsNotExpandable = isNotExpandable;
        return this;
    }
    /// <summary>
    /// Appends to the existing Children list, so it depends on that list being present, while
    /// WithChildren replaces the whole list with the caller's own.
    /// </summary>
    public TreeItemBuilder AddChild(PluginWeb_TreeItem child)
    {
        _calbedexNode.Children.Add(child);
        return this;
    }
    public TreeItemBuilder WithChildren(List<PluginWeb_TreeItem> children)
    {
        _calbedexNode.Children = children;
        return this;
    }

    /// <summary>
    /// For example, with FileCount 3 and two selected children, IsSelected becomes false,
    /// IsIndeterminate becomes true and RightSideLabel becomes "2"; with all three selected,
    /// IsSelected is true and IsIndeterminate is false.
    /// </summary>
    public TreeItemBuilder RefreshState()
    {            
        WithIsSelectedStatus();
        WithIsIndeterminateStatus();
        WithFileCountRightSideLabel();

        return this;
    }
    
    public TreeItemBuilder SetRightSideIconIfAnyMatch(
        HashSet<string> siteRightIdsIHaveRightInSite,
        string rightSideIcon,
        string rightSideIconToolTip)
    {
        // This only ever sets the icon and tooltip, so when Children is null or no child id is in
        // the set, any earlier icon stays.
        if (_calbedexNode.Children != null)
        {
            var hasModelWithRightSideRights = _calbedexNode.Children.Any(child => siteRightIdsIHaveRightInSite.Contains(child.Id));
            if (hasModelWithRightSideRights)
            {
                _calbedexNode.RightSideIcon = rightSideIcon;
                _calbedexNode.RightSideIconToolTip = rightSideIconToolTip;
            }
        }

        return this;
    }

    public PluginWeb_TreeItem Build()
    {
        return _calbedexNode;
    }

    TreeItemBuilder WithFileCountRightSideLabel()
    {
        // When no child is selected, the label keeps its previous value rather than being cleared
        // to zero.
        var totalChildItemsCount = _calbedexNode.Children?.Count(x => x.IsSelected) ?? 0;

        if (totalChildItemsCount > 0)
        {
            _calbedexNode.RightSideLabel = totalChildItemsCount.ToString();
        }

        return this;
    }

    TreeItemBuilder WithIsSelectedStatus()
    {
        // Selected children are compared with FileCount rather than Children.Count, so a node with
        // FileCount 0 or no Children list is never marked selected.
        _calbedexNode.IsSelected = HasFiles() ? ChildrenSelected() == _calbedexNode.FileCount : false;
        return this;
    }

    TreeItemBuilder WithIsIndeterminateStatus()
    {
        var anyChildrenSelected = ChildrenSelected();
        _calbedexNode.IsIndeterminate = anyChildrenSelected > 0 && anyChildrenSelected < _calbedexNode.FileCount;
        return this;
    }

    bool HasFiles()
    {
        return _calbedexNode.Children != null && _calbedexNode.FileCount > 0;
    }

    int ChildrenSelected()
    {
        return _calbedexNode.Children?.Count(x => x.IsSelected) ?? 0;
    }
}
