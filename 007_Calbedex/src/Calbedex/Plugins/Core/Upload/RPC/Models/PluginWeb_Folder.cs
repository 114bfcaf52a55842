/*
 * Turns a BoxFolder into the folder model sent over RPC to a web plugin: the static factory copies
 * the folder's ID, name, parent ID, write permission and the two required metadata ID lists.
 * Children is not set by the factory, so it keeps the empty list from its initialiser.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_Folder
    {
        public PluginWeb_Folder()
        {
        }

        public RecordId ID { get; set; }

        public string Name { get; set; }

        public RecordId? ParentID { get; set; }

        public bool HasWritePermission { get; set; }

        public List<PluginWeb_Folder> Children { get; set; } = new List<PluginWeb_Folder>();

        public List<RecordId> RequiredDrawingMetaData { get; set; } = new List<RecordId>();

        public List<RecordId> RequiredModelMetaData { get; set; } = new List<RecordId>();

        public static PluginWeb_Folder CreatePluginFolderFromBoxFolder(BoxFolder boxFolder)
        {
            PluginWeb_Folder exportedFolder = new PluginWeb_Folder();
            exportedFolder.ID = boxFolder.GetId();
            exportedFolder.Name = boxFolder.GetName();
            exportedFolder.ParentID = boxFolder.GetParentId();
            exportedFolder.HasWritePermission = boxFolder.GetHasWritePermission();
            // A null list from the box folder is replaced with an empty one, so neither metadata
            // list is null after the factory returns.
            exportedFolder.RequiredDrawingMetaData = boxFolder.GetRequiredDrawingMetaData() ?? new List<RecordId>();
            exportedFolder.RequiredModelMetaData = boxFolder.GetRequiredModelMetaData() ?? new List<RecordId>();
            return exportedFolder;
        }
    }
}
