using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Payload for uploading a location image. Metadata and Data stay null unless assigned.
    /// </summary>
    public class PostLocationImage
    {

        /// <summary>
        /// A list of metadata
        /// </summary>
        public List<KeyValueShared> Metadata { get; set; }

        /// <summary>
        /// The image data
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// The type of image
        /// </summary>
        public LocationImageTypeEnum Type { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// Optional in the exchanged data, so it may be absent.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string BinaryStoreGuid { get; set; }
    }
}
