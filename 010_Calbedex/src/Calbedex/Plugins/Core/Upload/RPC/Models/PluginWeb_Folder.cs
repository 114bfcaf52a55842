/*
 * Folder model for the web side, built from a BoxFolder by copying its ID, name, parent ID, write
 * flag and required metadata ID lists. Null metadata lists from the source become empty lists, so
 * readers can iterate them without null checks.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_Folder
    {
        public BuildingModelId ID { get; set; }
        public string Name { get; set; }
        public BuildingModelId? ParentID { get; set; }
        public bool HasWritePermission { get; set; }
        /// <summary>
        /// The factory below never fills Children, so it stays empty until a caller adds nested
        /// folders itself.
        /// </summary>
        public List<PluginWeb_Folder> Children { get; set; } = new List<PluginWeb_Folder>();
        public List<BuildingModelId> RequiredDrawingMetaData { get; set; } = new List<BuildingModelId>();
        public List<BuildingModelId> RequiredModelMetaData { get; set; } = new List<BuildingModelId>();

        public static PluginWeb_Folder CreatePluginFolderFromBoxFolder(BoxFolder boxFolder)
        {
            // ParentID is copied as is, so it stays null whenever the source folder's is null.
            return new PluginWeb_Folder
            {
                ID = boxFolder.ID,
                Name = boxFolder.Name,
                ParentID = boxFolder.ParentID,
                HasWritePermission = boxFolder.HasWritePermission,
                RequiredDrawingMetaData = boxFolder.RequiredDrawingMetaData ?? new List<BuildingModelId>(),
                RequiredModelMetaData = boxFolder.RequiredModelMetaData ?? new List<BuildingModelId>()
            };
        }
    }
}
