/*
 * Carries one box file's details to the web client. From builds it from a CAD_BoxFile and fills
 * gaps with defaults: an empty name, folder id -1, and an empty path whenever no folder is set.
 */
using System;
using System.Runtime.Serialization;
using Calbedex.Plugins.Core.RPC;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    public class PluginWeb_BoxData
    {
        private string _boxName = String.Empty;

        private string _drawingExternalId;
        private LongKey? _masterId;
        /// <summary>
        /// -1 is the same fallback From uses and treats as no folder, so a new instance starts with
        /// no folder.
        /// </summary>
        private LongKey? _folderId = (LongKey)(-1L);
        private string _path = "";
        /// <summary>
        /// Version is kept as text, starting at "0".
        /// </summary>
        private string _version = "0";
        private bool _statusCodeRequired;
        private LongKey? _selectedStatusId;
        private CAD_Dropdown _statusDropdown;

        /// <summary>
        /// Only BoxName carries a DataMember attribute, marked as not required.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string BoxName { get => _boxName; set => _boxName = value; }

        public string DrawingExternalId { get => _drawingExternalId; set => _drawingExternalId = value; }
        public LongKey? MasterId { get => _masterId; set => _masterId = value; }
        public LongKey? FolderId { get => _folderId; set => _folderId = value; }
        public string Path { get => _path; set => _path = value; }
        public string Version { get => _version; set => _version = value; }

        public bool StatusCodeRequired { get => _statusCodeRequired; set => _statusCodeRequired = value; }
        public LongKey? SelectedStatusId { get => _selectedStatusId; set => _selectedStatusId = value; }
        public CAD_Dropdown StatusDropdown { get => _statusDropdown; set => _statusDropdown = value; }

        public static PluginWeb_BoxData From(CAD_BoxFile boxFile) => new PluginWeb_BoxData
        {
            BoxName = boxFile.ExistingBoxName ?? String.Empty,
            FolderId = boxFile.FolderID ?? (LongKey)(-1L),
            Path = boxFile.FolderID == null || (long?)boxFile.FolderID == -1L ? "" : boxFile.Path,
            MasterId = boxFile.MasterID ?? null,
            DrawingExternalId = boxFile.ExternalID,
            Version = boxFile.Version,
            SelectedStatusId = boxFile.SelectedStatusID,
            StatusCodeRequired = boxFile.StatusCodeRequired,
            StatusDropdown = boxFile.StatusDropdown
        };
    }
}
