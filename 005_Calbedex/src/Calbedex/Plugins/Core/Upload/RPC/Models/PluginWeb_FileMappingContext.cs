/*
 * Wraps the file-mapping rows with two flags: folder access, and whether the sheet-number column
 * is shown.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    class PluginWeb_FileMappingContext
    {
        public bool HasFolderAccess { get; set; }
        public bool ShowSheetNumberColumn { get; set; }
        public List<PluginWeb_FileMappingData> Files { get; set; }

        public PluginWeb_FileMappingContext()
        {
        }
    }
}
