/*
 * Holds data about one drawing as settable properties: external IDs for the drawing and its level,
 * a name and a number, a mapped flag, three DrawingInfoVec3 values, discipline strings, a
 * DrawingTypeEnum type, and nullable elevation and scale.
 */
using System.Runtime.Serialization;
namespace Calbedex.Plugins.Core.RPC
{
    public class DrawingInfo
    {
        private string externalIDField;
        private string levelExternalIDField;
        private string nameField;
        private string drawingNumberField;
        private bool mappedField;
        /// <summary>
        /// Nullable, so a missing elevation stays distinguishable from an elevation of 0; readers
        /// must check HasValue before using it.
        /// </summary>
        private double? originalElevationField;
        /// <summary>
        /// The three vector fields are references and are null on a new instance. Assigning one
        /// DrawingInfoVec3 to two of them makes both share it, so later changes to its X, Y or Z
        /// show through both.
        /// </summary>
        private DrawingInfoVec3 originField;
        private DrawingInfoVec3 uVecField;
        private DrawingInfoVec3 vVecField;
        private string disciplineField;
        private string subDisciplineField;
        /// <summary>
        /// Starts at the enum's zero value until assigned.
        /// </summary>
        private DrawingTypeEnum typeField;
        private double? scaleField;
        public string ExternalID
        {
            get
            {
                return this.externalIDField;
            }
            set
            {
                this.externalIDField = value;
            }
        }
        /// <summary>
        /// Null until assigned; nothing here checks that it is set or that it names an existing
        /// level.
        /// </summary>
        public string LevelExternalID
        {
            get
            {
                return this.levelExternalIDField;
            }
            set
            {
                this.levelExternalIDField = value;
            }
        }
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
        public string DrawingNumber
        {
            get
            {
                return this.drawingNumberField;
            }
            set
            {
                this.drawingNumberField = value;
            }
        }
        /// <summary>
        /// False on a new instance, and nothing in this class changes it when the vectors or
        /// LevelExternalID are set.
        /// </summary>
        public bool Mapped
        {
            get
            {
                return this.mappedField;
            }
            set
            {
                this.mappedField = value;
            }
        }
        public double? OriginalElevation
        {
            get
            {
                return this.originalElevationField;
            }
            set
            {
                this.originalElevationField = value;
            }
        }
        public DrawingInfoVec3 Origin
        {
            get
            {
                return this.originField;
            }
            set
            {
                this.originField = value;
            }
        }
        public DrawingInfoVec3 UVec
        {
            get
            {
                return this.uVecField;
            }
            set
            {
                this.uVecField = value;
            }
        }
        public DrawingInfoVec3 VVec
        {
            get
            {
                return this.vVecField;
            }
            set
            {
                this.vVecField = value;
            }
        }
        public string Discipline
        {
            get
            {
                return this.disciplineField;
            }
            set
            {
                this.disciplineField = value;
            }
        }
        public string SubDiscipline
        {
            get
            {
                return this.subDisciplineField;
            }
            set
            {
                this.subDisciplineField = value;
            }
        }
        public DrawingTypeEnum Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }
        /// <summary>
        /// Marked not required and nullable, so a serializer that honors DataMember may leave it
        /// null when a payload omits it, which stays distinct from a scale of 0.
        /// </summary>
        [DataMember(IsRequired = false)]
        public double? Scale
        {
            get
            {
                return this.scaleField;
            }
            set
            {
                this.scaleField = value;
            }
        }
    }
}
