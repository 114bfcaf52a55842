/*
 * Holds one level's identifier, name, elevation, 3D flag, optional default drawing identifier and
 * user type as independent read/write properties with no validation.
 */
namespace Calbedex.Plugins.Core.RPC
{
    using System.Runtime.Serialization;

    public class LevelInfo
    {
        private string externalID;
        private string name;
        /// <summary>
        /// A double with no unit or range check here; reads as 0 until assigned.
        /// </summary>
        private double elevation;
        /// <summary>
        /// False unless set.
        /// </summary>
        private bool has3D;
        private string defaultDrawingExternalID;
        private LevelUserTypeEnum userType;

        public string ExternalID
        {
            get
            {
                return this.externalID;
            }
            set
            {
                this.externalID = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public double Elevation
        {
            get
            {
                return this.elevation;
            }
            set
            {
                this.elevation = value;
            }
        }

        public bool Has3D
        {
            get
            {
                return this.has3D;
            }
            set
            {
                this.has3D = value;
            }
        }

        /// <summary>
        /// Optional for data-contract serialization; null when not set, and nothing here checks
        /// that it names an existing drawing.
        /// </summary>
        [DataMember(IsRequired=false)]
        public string DefaultDrawingExternalID
        {
            get
            {
                return this.defaultDrawingExternalID;
            }
            set
            {
                this.defaultDrawingExternalID = value;
            }
        }

        /// <summary>
        /// Optional as well; when never set it holds the enum's zero value,
        /// default(LevelUserTypeEnum).
        /// </summary>
        [DataMember(IsRequired=false)]
        public LevelUserTypeEnum UserType
        {
            get
            {
                return this.userType;
            }
            set
            {
                this.userType = value;
            }
        }
    }
}
