/*
 * Holds one folder's data for the plugin web layer: its ID, name, optional parent, write access,
 * child folders and two lists of required metadata IDs. The factory copies a BoxFolder's fields
 * but leaves Children as the empty list, so callers fill in the tree.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_Folder
    {
        public PluginWeb_Folder()
        {
        }

        public EntityId ID { get; set; }
        public string Name { get; set; }
        public EntityId? ParentID { get; set; }
        public bool HasWritePermission { get; set; }
        public List<PluginWeb_Folder> Children { get; set; } = new List<PluginWeb_Folder>();
        public List<EntityId> RequiredDrawingMetaData { get; set; } = new List<EntityId>();
        public List<EntityId> RequiredModelMetaData { get; set; } = new List<EntityId>();
        
        public static PluginWeb_Folder CreatePluginFolderFromBoxFolder(BoxFolder boxFolder)
        {
            return new PluginWeb_Folder()
            {
                ID = boxFolder.ID,
                Name = boxFolder.Name,
                ParentID = boxFolder.ParentID,
                HasWritePermission = boxFolder.HasWritePermission(),
                RequiredDrawingMetaData = boxFolder.RequiredDrawingMetaData ?? new List<EntityId>(),
                RequiredModelMetaData = boxFolder.RequiredModelMetaData ?? new List<EntityId>()
            };
        }
    }
}
