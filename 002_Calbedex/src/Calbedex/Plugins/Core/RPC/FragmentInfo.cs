/*
 * Mutable container bundling one file's raw bytes with its identifier, two geometry text fields,
 * room and polygon counts, a main-file flag and three optional extras. Each property only reads or
 * writes its own backing field, with no validation, copying or cross-checks between members, so
 * any consistency between them is up to whoever fills the object.
 */
namespace Calbedex.Plugins.Core.RPC
{
    using System.Runtime.Serialization;

    public class FragmentInfo
    {
        private string fileID;
        /// <summary>
        /// Holds whatever array reference was assigned, so later changes the caller makes to that
        /// array show through FileData; null until set.
        /// </summary>
        private byte[] fileData;
        private string geometrySelection;
        private string boundingVolume;
        /// <summary>
        /// Counts are plain ints with no range check here, so negative values are stored as given.
        /// </summary>
        private int roomCount;
        private int polygonCount;
        /// <summary>
        /// False unless set, so a fragment counts as not the main file by default.
        /// </summary>
        private bool isMainFile;
        private int grossPolygonCount;
        private string payloadGuid;
        private DrawingInfo drawing;

        public string FileID
        {
            get
            {
                return this.fileID;
            }
            set
            {
                this.fileID = value;
            }
        }

        public byte[] FileData
        {
            get
            {
                return this.fileData;
            }
            set
            {
                this.fileData = value;
            }
        }

        public string GeometrySelection
        {
            get
            {
                return this.geometrySelection;
            }
            set
            {
                this.geometrySelection = value;
            }
        }

        public string BoundingVolume
        {
            get
            {
                return this.boundingVolume;
            }
            set
            {
                this.boundingVolume = value;
            }
        }

        public int RoomCount
        {
            get
            {
                return this.roomCount;
            }
            set
            {
                this.roomCount = value;
            }
        }

        public int PolygonCount
        {
            get
            {
                return this.polygonCount;
            }
            set
            {
                this.polygonCount = value;
            }
        }

        public bool IsMainFile
        {
            get
            {
                return this.isMainFile;
            }
            set
            {
                this.isMainFile = value;
            }
        }

        /// <summary>
        /// Optional for data-contract serialization; reads as 0 when never set, and nothing here
        /// keeps it at or above PolygonCount.
        /// </summary>
        [DataMember(IsRequired=false)]
        public int GrossPolygonCount
        {
            get
            {
                return this.grossPolygonCount;
            }
            set
            {
                this.grossPolygonCount = value;
            }
        }

        /// <summary>
        /// Kept as a string rather than a Guid, so no format check happens on assignment.
        /// </summary>
        [DataMember(IsRequired=false)]
        public string PayloadGuid
        {
            get
            {
                return this.payloadGuid;
            }
            set
            {
                this.payloadGuid = value;
            }
        }

        /// <summary>
        /// Optional like the two members above; null when not set, so readers should check before
        /// use.
        /// </summary>
        [DataMember(IsRequired=false)]
        public DrawingInfo Drawing
        {
            get
            {
                return this.drawing;
            }
            set
            {
                this.drawing = value;
            }
        }
    }
}
