/*
 * Holds the top-level tree items for an upload sidebar, starting empty.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_UploadSideBar
    {
        public List<PluginWeb_TreeItem> TreeItems { get; set; } = new List<PluginWeb_TreeItem>();
    }
}
