/*
 * Carries one location image upload: its raw bytes, image type, file name and metadata pairs, plus
 * an optional binary store reference.
 */
namespace Calbedex.Plugins.Core.RPC.Models
{
    using Calbedex.Plugins.Core.Abstractions.RPC.Models.Enums;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    public class PostLocationImage
    {
        public List<KeyValueShared> Metadata { get; set; }

        public byte[] Data { get; set; }

        public LocationImageTypeEnum Type { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// Flagged not required for data-contract serialization.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string BinaryStoreGuid { get; set; }
    }
}
