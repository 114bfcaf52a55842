using Calbedex.Plugins.Core.RPC;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// A BoxCAD folder to which files can be uploaded.
    /// </summary>
    public class BoxCADFolder
    {
        /// <summary>
        /// BoxCAD internal id
        /// </summary>
        public EntityId ID { get; set; }
/// <summary>
/// Name of the folder
/// </summary>

        public string Name { get; set; }
        /// <summary>
        /// ID of the parent folder
        /// </summary>
        public EntityId? ParentID { get; set; }
        /// <summary>
        /// Whether the user has write access to the folder
        /// </summary>
        public bool HasWritePermission { get; set; }
        /// <summary>
        /// Drawing metadata required by the folder
        /// </summary>
        [DataMember(IsRequired = false)]

        public List<EntityId> RequiredDrawingMetadata { get; set; }
        /// <summary>
        /// Model metadata required by the folder
        /// </summary>
        [DataMember(IsRequired = false)]

        public List<EntityId> RequiredModelMetadata { get; set; }
    }
}
