/*
 * Carries folder-access and sheet-number-column flags together with the per-file mapping rows.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    using System.Collections.Generic;

    internal class PluginWeb_FileMappingContext
    {
        public bool HasFolderAccess { get; set; }

        public bool ShowSheetNumberColumn { get; set; }

        /// <summary>
        /// Has no initializer, so it is null until set.
        /// </summary>
        public List<PluginWeb_FileMappingData> Files { get; set; }
    }
}
