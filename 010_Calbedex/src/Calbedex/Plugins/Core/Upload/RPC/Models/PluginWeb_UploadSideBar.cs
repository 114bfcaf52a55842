/*
 * Holds the sidebar's tree nodes, starting with an empty list.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PluginWeb_UploadSideBar
{
    public List<PluginWeb_TreeItem> TreeItems { get; set; } = new List<PluginWeb_TreeItem>();
}
