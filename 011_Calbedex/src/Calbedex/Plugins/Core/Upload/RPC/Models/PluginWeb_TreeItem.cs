/*
 * Describes one node of a tree shown in the upload web view: its labels, right-side icon and
 * tooltip, and flags for header, folder, visibility, selection and expansion. Nodes can be linked
 * by ParentId and also by nesting in Children.
 */
using Calbedex.Plugins.Core.Client.Shared.Helpers;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Helpers.ModelExtensionMethods;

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
        public bool IsHeader { get; set; }
        public bool IsFolder { get; set; }
        public bool StartExpanded { get; set; }
        public bool IsHidden { get; set; }
        public bool IsSelected { get; set; }
        public bool IsIndeterminate { get; set; }
        public bool NotSelectable { get; set; }
        public bool IsNotExpandable { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new item reports a FileCount of 0. Assigning null here
        /// makes FileCount throw.
        /// </summary>
        public List<PluginWeb_TreeItem> Children { get; set; } = new List<PluginWeb_TreeItem>();

        /// <summary>
        /// Counts only direct entries in Children, including folders; deeper items are not added.
        /// For example, two children holding three items each give 2.
        /// </summary>
        public int FileCount
        { get { return Children.Count; } }
    }
}
