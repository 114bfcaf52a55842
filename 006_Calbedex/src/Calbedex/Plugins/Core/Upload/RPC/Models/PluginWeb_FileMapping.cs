/*
 * Shapes the file mapping data sent over RPC. A context holds the folder access and sheet column
 * flags and a list of per-file entries. Each entry carries its mapping state, chosen folder, sheet
 * number, file dropdown and a string-keyed set of candidate folders.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
    using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;
    using System.Collections.Generic;

    internal class PluginWeb_FileMappingContext
    {
        public bool HasFolderAccess { get; set; }

        public bool ShowSheetNumberColumn { get; set; }

        /// <summary>
        /// Not initialized, so it is null until a list is assigned.
        /// </summary>
        public List<PluginWeb_FileMappingData> Files { get; set; }
    }

    internal class PluginWeb_FileMappingData
    {
        public string LocalFileName { get; set; }
        public string NativeFileGuid { get; set; }
        public FileMappingState State { get; set; }
        public bool RequiresResolution { get; set; }
        /// <summary>
        /// Starts as the EntityId cast from -1 instead of null, while the string fields below start
        /// empty.
        /// </summary>
        public EntityId? FolderId { get; set; } = (EntityId)(-1L);

        public string FolderPath { get; set; } = string.Empty;

        public string SheetNumber { get; set; } = string.Empty;

        public BoxPropertyDropdown CalbedexFiles { get; set; }

        public Dictionary<string, PluginWeb_FileMappingFolder> CandidateFolders { get; set; } = new Dictionary<string, PluginWeb_FileMappingFolder>();

        public bool IsModel { get; set; }
    }

    internal class PluginWeb_FileMappingFolder
    {
        public EntityId FolderId { get; set; }

        public string FolderPath { get; set; } = string.Empty;
    }
}
