/*
 * Bundles one file, given by ID and raw bytes, with text describing its geometry selection and
 * bounding volume, its room and polygon counts and a main-file flag.
 */
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class FragmentInfo
    {
        public string FileID { get; set; }

        public byte[] FileData { get; set; }

        public string GeometrySelection { get; set; }

        public string BoundingVolume { get; set; }

        public int RoomCount { get; set; }

        /// <summary>
        /// Count of polygons should not be over 2147483647 (max value of int)
        /// </summary>
        public int PolygonCount { get; set; }

        public bool IsMainFile { get; set; }

        /// <summary>
        /// The gross count, payload GUID and drawing carry DataMember with IsRequired false, so a
        /// serializer that honors that attribute accepts data without them.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int GrossPolygonCount { get; set; }

        [DataMember(IsRequired = false)]
        public string PayloadGuid { get; set; }

        [DataMember(IsRequired = false)]
        public DrawingInfo Drawing { get; set; }
    }
}
