/*
 * Holds site limits next to current usage as paired counts, such as MaxDrawings against
 * UsedDrawings, plus feature flags; LevelsAllowed is marked as not required.
 */
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class SiteRestrictions
    {
        public int MaxBuildingPolygons { get; set; }
        public int UsedBuildingPolygons { get; set; }
        public int MaxDrawings { get; set; }
        public int UsedDrawings { get; set; }
        public bool HasElements { get; set; }
        public bool Surroundings { get; set; }

        [DataMember(IsRequired = false)]
        public bool LevelsAllowed { get; set; }
    }
}
