/*
 * Holds site limits and current usage as independent read/write properties: two max/used count
 * pairs and three flags, with no checks between them.
 */
namespace Calbedex.Plugins.Core.RPC
{
    using System.Runtime.Serialization;

    public class SiteRestrictions
    {
        /// <summary>
        /// No rule here keeps a used count at or below its max; for example MaxDrawings 10 and
        /// UsedDrawings 12 are stored as is, so any limit comparison happens in calling code.
        /// </summary>
        private int maxBuildingPolygons;
        private int usedBuildingPolygons;
        private int maxDrawings;
        private int usedDrawings;
        /// <summary>
        /// The three flags all start false until assigned.
        /// </summary>
        private bool hasElements;
        private bool surroundings;
        private bool levelsAllowed;

        public int MaxBuildingPolygons
        {
            get
            {
                return this.maxBuildingPolygons;
            }
            set
            {
                this.maxBuildingPolygons = value;
            }
        }

        public int UsedBuildingPolygons
        {
            get
            {
                return this.usedBuildingPolygons;
            }
            set
            {
                this.usedBuildingPolygons = value;
            }
        }

        public int MaxDrawings
        {
            get
            {
                return this.maxDrawings;
            }
            set
            {
                this.maxDrawings = value;
            }
        }

        public int UsedDrawings
        {
            get
            {
                return this.usedDrawings;
            }
            set
            {
                this.usedDrawings = value;
            }
        }

        public bool HasElements
        {
            get
            {
                return this.hasElements;
            }
            set
            {
                this.hasElements = value;
            }
        }

        public bool Surroundings
        {
            get
            {
                return this.surroundings;
            }
            set
            {
                this.surroundings = value;
            }
        }

        /// <summary>
        /// Optional for data-contract serialization; when never set it reads as false.
        /// </summary>
        [DataMember(IsRequired=false)]
        public bool LevelsAllowed
        {
            get
            {
                return this.levelsAllowed;
            }
            set
            {
                this.levelsAllowed = value;
            }
        }
    }
}
