/*
 * Describes one folder: its ID, name, optional ParentID linking it to a parent folder, write
 * permission flag, and the metadata ID lists that drawings and models require.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class BoxCADFolder
    {
        public hu ID { get; set; }

        public string Name { get; set; }

        public hu? ParentID { get; set; }

        public bool HasWritePermission { get; set; }

        [DataMember(IsRequired = false)]
        public List<hu> RequiredDrawingMetadata { get; set; }

        [DataMember(IsRequired = false)]
        public List<hu> RequiredModelMetadata { get; set; }

    }


}
