/*
 * Data contract for one folder. ParentID is a nullable key of the same type as ID, so folders can
 * form a hierarchy; the two metadata lists hold LongKey identifiers for drawings and models.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    [DataContract]
    public class BoxCADFolder
    {
        [DataMember]
        public LongKey ID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public LongKey? ParentID { get; set; }

        [DataMember]
        public bool HasWritePermission { get; set; }

        [DataMember(IsRequired = false)]
        public List<LongKey> RequiredDrawingMetadata { get; set; }

        [DataMember(IsRequired = false)]
        public List<LongKey> RequiredModelMetadata { get; set; }
    }
}
