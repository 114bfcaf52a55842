/*
 * Bundles folder access, whether to show the sheet number column, and the file mapping rows.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PluginWeb_FileMappingContext
{
    public bool HasFolderAccess { get; set; }
    public bool ShowSheetNumberColumn { get; set; }
    public List<PluginWeb_FileMappingData> Files { get; set; }
}
