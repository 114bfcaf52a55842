/*
 * Describes one folder with a bln ID, a name, an optional parent, a write permission flag and two
 * optional lists of bln values for drawing and model metadata.
 */
using Calbedex.Plugins.Core.RPC.BigBlue;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ilo;

namespace Calbedex.Plugins.Core.RPC
{
    public class BoxCADFolder
    {
        public ilo.bln ID { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// A null ParentID means no parent is set.
        /// </summary>
        public ilo.bln? ParentID { get; set; }

        public bool HasWritePermission { get; set; }


        [DataMember(IsRequired = false)]
        public List<ilo.bln> RequiredDrawingMetadata { get; set; }


        [DataMember(IsRequired = false)]
        public List<ilo.bln> RequiredModelMetadata { get; set; }
    }
}
