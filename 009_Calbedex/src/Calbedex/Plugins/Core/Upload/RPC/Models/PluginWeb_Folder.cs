/*
 * Describes a folder as a tree node whose Children list starts empty; the static factory copies
 * identity, parent, write permission and required drawing and model metadata from a FolderRecord,
 * but leaves Children empty.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models {
    internal class PluginWeb_Folder {
        public Identifier2 ID { get; set; }

        public string Name { get; set; } = null!;

        public Identifier2? ParentID { get; set; }

        public List<PluginWeb_Folder> Children { get; set; } = new();

        public bool HasWritePermission { get; set; } = false;

        public List<Identifier2> RequiredDrawingMetaData { get; set; } = new();

        public List<Identifier2> RequiredModelMetaData { get; set; } = new();

        /// <summary>
        /// A null metadata list from the record becomes an empty list, so both required-metadata
        /// properties are non-null afterwards.
        /// </summary>
        public static PluginWeb_Folder CreatePluginFolderFromBoxFolder(FolderRecord boxFolder) {
            return new PluginWeb_Folder {
                ID = boxFolder.GetId(),
                Name = boxFolder.GetName(),
                ParentID = boxFolder.GetParentId(),
                HasWritePermission = boxFolder.GetHasWritePermission(),
                RequiredDrawingMetaData = boxFolder.GetDrawingMetaData() ?? [],
                RequiredModelMetaData = boxFolder.GetModelMetaData() ?? [],
            };
        }
    }
}
