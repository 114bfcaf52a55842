using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models {
    // Data for file mapping (frontend)
    internal class PluginWeb_FileMappingData {
        // Ctor
        public PluginWeb_FileMappingData() { }

        /// <summary>
        /// File name on the local disk that the mapping entry is shown for.
        /// </summary>
        public string LocalFileName { get; set; } = null!;

        public string NativeFileGuid { get; set; } = null!;

        public FileMappingState State { get; set; }

        // Whether the dialog should open automatically, when more clarification is required
        public bool RequiresResolution { get; set; } = false;
        
        /// <summary>
        /// Starts as the -1 identifier rather than null, so an unmapped entry still carries a
        /// value; null remains possible since the type is nullable.
        /// </summary>
        public Identifier2? FolderId { get; set; } = (Identifier2)(-1L);
        
        // Full path, if a single known folder candidate
        public string FolderPath { get; set; } = string.Empty;

        // Sheet number, if suitable
        public string SheetNumber { get; set; } = string.Empty;

        // For AEC files, all .rvt files to map this file against
        public BoxPropertyDropdown CalbedexFiles { get; set; } = null!;

        // Folders ID and Path
        public Dictionary<string, PluginWeb_FileMappingFolder> CandidateFolders { get; set; } = new();

        // Whether it is a model
        public bool IsModel { get; set; } = false;
    }

    /// <summary>
    /// One candidate target folder, stored in CandidateFolders under a string key.
    /// </summary>
    internal class PluginWeb_FileMappingFolder {
        public Identifier2 FolderId { get; set; }

        public string FolderPath { get; set; } = string.Empty;
    }

}
