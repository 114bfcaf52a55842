/*
 * Holds the top-level tree items of a sidebar. The list starts empty, and deeper levels sit in
 * each item's Children.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
  internal class PluginWeb_UploadSideBar
  {
    private List<PluginWeb_TreeItem> treeItems = new List<PluginWeb_TreeItem>();

    public PluginWeb_UploadSideBar()
    {
    }

    public List<PluginWeb_TreeItem> TreeItems
    {
      get
      {
        return this.treeItems;
      }
      set => this.treeItems = value;
    }
  }
}
