/*
 * Holds one row of the file-mapping dialog: the local file, its chosen folder and sheet number,
 * its resolution state, and the candidate folders keyed by string.
 */
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    class PluginWeb_FileMappingData
    {
        /// <summary>
        /// Defaults to an id of -1, not null.
        /// </summary>
        public EntityId? FolderId { get; set; } = (EntityId)(-1L);
        public string FolderPath { get; set; } = string.Empty;
        public string LocalFileName { get; set; }
        public string NativeFileGuid { get; set; }
        public string SheetNumber { get; set; } = string.Empty;

        public Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping.FileMappingState State { get; set; }
        public bool RequiresResolution { get; set; }
        public BoxPropertyDropdown CalbedexFiles { get; set; }
        public Dictionary<string, PluginWeb_FileMappingFolder> CandidateFolders { get; set; } = new Dictionary<string, PluginWeb_FileMappingFolder>();
        public bool IsModel { get; set; }
    }
}
