/*
 * Carries box file data for the web side. Its defaults treat a missing folder as the root:
 * FolderId -1, Path "root" and Version "1". From copies a CAD_BoxFile field by field.
 */
using System.Runtime.Serialization;
using Calbedex.Plugins.Core.RPC;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    public class PluginWeb_BoxData
    {
        [DataMember(IsRequired = false)]
        public string BoxName { get; set; } = string.Empty;
        public string DrawingExternalId { get; set; }
        public EntityId? MasterId { get; set; }
        /// <summary>
        /// -1 marks "no folder". From maps both a null FolderID and a FolderID of -1 to this value
        /// and to the "root" path.
        /// </summary>
        public EntityId? FolderId { get; set; } = (EntityId)(-1);
        public string Path { get; set; } = "root";
        public string Version { get; set; } = "1";
        public bool StatusCodeRequired { get; set; } = false;
        public EntityId? SelectedStatusId { get; set; }
        public CAD_Dropdown StatusDropdown { get; set; } = null;
        public static PluginWeb_BoxData From(CAD_BoxFile boxFile)
        {
            // Version is taken as is from boxFile, so a null there replaces the "1" default. For
            // paths, FolderID null gives FolderId -1 and Path "root", while FolderID 7 keeps 7 and
            // takes boxFile.Path.
            var data = new PluginWeb_BoxData
            {
                BoxName = boxFile.ExistingBoxName ?? string.Empty,
                FolderId = boxFile.FolderID ?? (EntityId)(-1),
                Path = boxFile.FolderID == null || boxFile.FolderID == (EntityId)(-1) ? "root" : boxFile.Path,
                MasterId = boxFile.MasterID,
                DrawingExternalId = boxFile.ExternalID,
                Version = boxFile.Version,
                SelectedStatusId = boxFile.SelectedStatusID,
                StatusCodeRequired = boxFile.StatusCodeRequired,
                StatusDropdown = boxFile.StatusDropdown
            };
            return data;
        }
    }
}
