/*
 * Holds a site's limits on building polygons and drawings, the amounts already used, and flags for
 * elements, surroundings and, optionally, whether levels are allowed.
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
