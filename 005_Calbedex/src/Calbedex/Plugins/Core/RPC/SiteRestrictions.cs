/*
 * Reports a site's limits and current usage as paired counts, maximum and used building polygons
 * plus maximum and used drawings, along with three feature flags. The type only stores these
 * numbers and never compares used against max. Any check such as UsedDrawings < MaxDrawings must
 * be done by the code that reads it.
 */
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class SiteRestrictions
    {
        /// <summary>
        /// The counts are plain ints with no range check, so negative values, or a used count above
        /// its maximum, are stored as given.
        /// </summary>
        private int maxBuildingPolygons;

        private int usedBuildingPolygons;

        private int maxDrawings;

        private int usedDrawings;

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
        /// Optional in the contract: a reply without this member leaves it false.
        /// </summary>
        [DataMember(IsRequired = false)]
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
