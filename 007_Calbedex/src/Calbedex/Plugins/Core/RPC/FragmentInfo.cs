/*
 * Carries one uploaded file fragment: its ID, raw bytes, geometry and bounds text, room and
 * polygon counts, whether it is the main file, and optional drawing details.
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
        public int PolygonCount { get; set; }
        public bool IsMainFile { get; set; }
        /// <summary>
        /// The last three members are marked as not required.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int GrossPolygonCount { get; set; }
        [DataMember(IsRequired = false)]
        public string PayloadGuid { get; set; }
        [DataMember(IsRequired = false)]
        public DrawingInfo Drawing { get; set; }
    }
}
