/*
 * Describes one node in a sidebar tree: display text, right-side label and icon details, state
 * flags that all start false, a ParentId string, and nested child nodes.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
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
        public bool IsHeader { get; set; } = false;
        public bool IsFolder { get; set; } = false;
        public bool StartExpanded { get; set; } = false;
        public bool IsHidden { get; set; } = false;
        public bool IsSelected { get; set; } = false;
        public bool IsIndeterminate { get; set; } = false;
        public bool NotSelectable { get; set; } = false;
        public bool IsNotExpandable { get; set; } = false;
        public List<PluginWeb_TreeItem> Children { get; set; } = new List<PluginWeb_TreeItem>();
        /// <summary>
        /// Counts direct children only, so a folder holding two subfolders of three items each
        /// reports 2; a new item reports 0 because Children starts as an empty list.
        /// </summary>
        public int FileCount => Children.Count;
    }
}
