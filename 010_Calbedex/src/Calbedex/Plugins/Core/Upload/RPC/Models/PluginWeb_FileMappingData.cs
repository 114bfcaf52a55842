/*
 * Holds one row of file-mapping state: the local file, its resolution status, the chosen folder
 * and sheet number, a dropdown of files, and candidate folders keyed by string.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    using System.Collections.Generic;
    using CalbedexCoreBuild = Calbedex.Plugins.Core.Client.Build;
    using CalbedexCoreUpload = Calbedex.Plugins.Core.Upload;

    internal class PluginWeb_FileMappingData
    {
        public string LocalFileName { get; set; }

        public string NativeFileGuid { get; set; }

        public CalbedexCoreUpload.Dialog.Components.FileMapping.FileMappingState State { get; set; }

        public bool RequiresResolution { get; set; }

        /// <summary>
        /// Starts at -1 rather than null, so HasValue is true on a new row.
        /// </summary>
        public BuildingModelId? FolderId { get; set; } = (BuildingModelId)(-1L);

        public string FolderPath { get; set; } = string.Empty;

        public string SheetNumber { get; set; } = string.Empty;

        public CalbedexCoreBuild.Models.BoxCad.BoxPropertyDropdown CalbedexFiles { get; set; }

        /// <summary>
        /// Starts empty, so callers can add entries without a null check.
        /// </summary>
        public Dictionary<string, PluginWeb_FileMappingFolder> CandidateFolders { get; set; } = new Dictionary<string, PluginWeb_FileMappingFolder>();

        public bool IsModel { get; set; }
    }
}
