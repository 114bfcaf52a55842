/*
 * One node of a display tree for the upload view. Nodes link to a parent through ParentId and also
 * nest their own nodes in Children, with flags for labels, icons, selection and expansion.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PluginWeb_TreeItem
{
    public string Id { get; set; }

    public string ParentId { get; set; }

    public string Label { get; set; }

    public string RightSideLabel { get; set; }

    public string RightSideIcon { get; set; }

    public string RightSideIconColor { get; set; }

    public string RightSideIconToolTip { get; set; }

    public string IconClass { get; set; }

    public bool IsHeader { get; set; }

    public bool IsFolder { get; set; }

    public bool StartExpanded { get; set; }

    public bool IsHidden { get; set; }

    public bool IsSelected { get; set; }

    public bool IsIndeterminate { get; set; }

    public bool NotSelectable { get; set; }

    public bool IsNotExpandable { get; set; }

    public List<PluginWeb_TreeItem> Children { get; set; } = new List<PluginWeb_TreeItem>();

    /// <summary>
    /// Counts direct children only, not deeper descendants; a fresh node starts with an empty list,
    /// so this is 0.
    /// </summary>
    public int FileCount => Children.Count;
}
