using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
#if CORE2020 && !CALBEDEX_INSTALLER || CORE2021 || CORE2022
using Microsoft.VisualBasic.CompilerServices;
#endif

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_Folder
    {
        public EntityId ID { get; set; }

        public string Name { get; set; }

        public EntityId? ParentID { get; set; }

        public bool HasWritePermission { get; set; }

        public List<PluginWeb_Folder> Children { get; set; } = new List<PluginWeb_Folder>();


        public List<EntityId> RequiredDrawingMetaData { get; set; } = new List<EntityId>();


        public List<EntityId> RequiredModelMetaData { get; set; } = new List<EntityId>();


        public static PluginWeb_Folder CreatePluginFolderFromBoxFolder(BoxCADFolder boxFolder)
        {
            PluginWeb_Folder pluginWeb_Folder = new PluginWeb_Folder();
            pluginWeb_Folder.ID = boxFolder.ID;
            pluginWeb_Folder.Name = boxFolder.Name;
            pluginWeb_Folder.ParentID = boxFolder.ParentID;
            pluginWeb_Folder.HasWritePermission = boxFolder.HasWritePermission;
            PluginWeb_Folder obj = pluginWeb_Folder;
            List<EntityId> requiredDrawingMetadata = boxFolder.RequiredDrawingMetadata;
            if (requiredDrawingMetadata == null)
            {
                requiredDrawingMetadata = new List<EntityId>();
            }
            obj.RequiredDrawingMetaData = requiredDrawingMetadata;
            pluginWeb_Folder.RequiredModelMetaData = boxFolder.RequiredModelMetadata ?? new List<EntityId>();
            return pluginWeb_Folder;
        }
    }
}
