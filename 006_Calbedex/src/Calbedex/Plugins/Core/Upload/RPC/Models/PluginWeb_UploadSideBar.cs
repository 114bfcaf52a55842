/*
 * Holds the list of top-level tree nodes shown in the sidebar. The list starts empty, and each
 * node carries its own children.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    // ReSharper disable All
#pragma warning disable

    internal class PluginWeb_UploadSideBar
    {
        private List<PluginWeb_TreeItem> treeItems;

        public PluginWeb_UploadSideBar()
        {
            treeItems = new List<PluginWeb_TreeItem>();
        }

        public List<PluginWeb_TreeItem> TreeItems
        {
            get
            {
                return treeItems;
            }
            set
            {
                treeItems = value;
            }
        }
    }
}
