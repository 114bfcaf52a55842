/*
 * Carries one level's data across the RPC layer as a plain property bag: every property only reads
 * or writes its private field, with no validation or derived values. Two properties are marked
 * optional in the data contract, so a payload without them still fills in the rest.
 */
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class LevelInfo
    {
        private string externalID;

        private string name;

        /// <summary>
        /// Not nullable, so a level whose elevation was never set reads as 0; ViewLevel uses a
        /// nullable elevation instead.
        /// </summary>
        private double elevation;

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
        /// IsRequired = false lets a payload leave this member out, in which case it stays null.
        /// </summary>
        [DataMember(IsRequired = false)]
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
        /// When omitted this keeps default(LevelUserTypeEnum), the value zero.
        /// </summary>
        [DataMember(IsRequired = false)]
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
