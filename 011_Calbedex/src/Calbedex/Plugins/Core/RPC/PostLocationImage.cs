/*
 * Carries one location image as raw bytes with its file name, image type and key-value metadata.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class PostLocationImage
    {
        public List<KeyValueShared> Metadata { get; set; }
        public byte[] Data { get; set; }
        public LocationImageTypeEnum Type { get; set; }
        public string FileName { get; set; }

        /// <summary>
        /// BinaryStoreGuid is optional and has no default, so it is null unless set.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string BinaryStoreGuid { get; set; }
    }
}
