/*
 * Holds the sidebar's top-level tree items; the list starts empty, and deeper levels nest through
 * each item's Children.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models;

using System.Collections.Generic;

internal class PluginWeb_UploadSideBar {
  public List<PluginWeb_TreeItem> TreeItems { get; set; } = new List<PluginWeb_TreeItem>();
}
