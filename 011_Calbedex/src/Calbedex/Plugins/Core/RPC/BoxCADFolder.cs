/*
 * Describes one destination folder: its ID, an optional parent, write permission, and optional
 * lists of metadata IDs required for drawings and for models.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class BoxCADFolder
    {
        public ModelItemDLXId ID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Nullable, so a folder that has no parent can be represented.
        /// </summary>
        public ModelItemDLXId? ParentID { get; set; }
        public bool HasWritePermission { get; set; }
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public List<ModelItemDLXId> RequiredDrawingMetadata { get; set; }

        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public List<ModelItemDLXId> RequiredModelMetadata { get; set; }
    }
}
