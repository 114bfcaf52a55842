/*
 * Describes one node in a tree of labelled items. Each node has display text, a right-side label
 * and icon settings, state flags and a list of child nodes of the same type, so a whole tree is
 * built by nesting. Each field is a plain stored value with no checks, and every flag starts
 * false.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
  internal class PluginWeb_TreeItem
  {
    private string id;
    /// <summary>
    /// Stored on its own. Nothing here keeps it matching the node whose Children list holds this
    /// item, so callers must set both.
    /// </summary>
    private string parentId;
    private string label;
    private string rightSideLabel;
    private string rightSideIcon;
    private string rightSideIconColor;
    private string rightSideIconToolTip;
    private string iconClass;
    private bool isHeader = false;
    private bool isFolder = false;
    private bool startExpanded = false;
    private bool isHidden = false;
    private bool isSelected = false;
    private bool isIndeterminate = false;
    /// <summary>
    /// These negative flags default to false, so a new item is selectable and expandable until one
    /// is set.
    /// </summary>
    private bool notSelectable = false;
    private bool isNotExpandable = false;
    /// <summary>
    /// Starts as an empty list so Add works on a fresh item. The setter accepts any list, null
    /// included.
    /// </summary>
    private List<PluginWeb_TreeItem> children = new List<PluginWeb_TreeItem>();

    public PluginWeb_TreeItem()
    {
    }

    public string Id
    {
      get
      {
        return this.id;
      }
      set => this.id = value;
    }

    public string ParentId
    {
      get
      {
        return this.parentId;
      }
      set => this.parentId = value;
    }

    public string Label
    {
      get
      {
        return this.label;
      }
      set => this.label = value;
    }

    public string RightSideLabel
    {
      get
      {
        return this.rightSideLabel;
      }
      set => this.rightSideLabel = value;
    }

    public string RightSideIcon
    {
      get
      {
        return this.rightSideIcon;
      }
      set => this.rightSideIcon = value;
    }

    public string RightSideIconColor
    {
      get
      {
        return this.rightSideIconColor;
      }
      set => this.rightSideIconColor = value;
    }

    public string RightSideIconToolTip
    {
      get
      {
        return this.rightSideIconToolTip;
      }
      set => this.rightSideIconToolTip = value;
    }

    public string IconClass
    {
      get
      {
        return this.iconClass;
      }
      set => this.iconClass = value;
    }

    public bool IsHeader
    {
      get
      {
        return this.isHeader;
      }
      set => this.isHeader = value;
    }

    public bool IsFolder
    {
      get
      {
        return this.isFolder;
      }
      set => this.isFolder = value;
    }

    public bool StartExpanded
    {
      get
      {
        return this.startExpanded;
      }
      set => this.startExpanded = value;
    }

    public bool IsHidden
    {
      get
      {
        return this.isHidden;
      }
      set => this.isHidden = value;
    }

    public bool IsSelected
    {
      get
      {
        return this.isSelected;
      }
      set => this.isSelected = value;
    }

    public bool IsIndeterminate
    {
      get
      {
        return this.isIndeterminate;
      }
      set => this.isIndeterminate = value;
    }

    public bool NotSelectable
    {
      get
      {
        return this.notSelectable;
      }
      set => this.notSelectable = value;
    }

    public bool IsNotExpandable
    {
      get
      {
        return this.isNotExpandable;
      }
      set => this.isNotExpandable = value;
    }

    public List<PluginWeb_TreeItem> Children
    {
      get
      {
        return this.children;
      }
      set => this.children = value;
    }

    /// <summary>
    /// Returns the number of direct children of any kind, folders included, without descending into
    /// grandchildren. For example, an item with three children, one of them a folder holding five,
    /// reports 3. Reading it throws if Children was set to null.
    /// </summary>
    public int FileCount
    {
      get
      {
        return this.Children.Count;
      }
    }
  }
}
