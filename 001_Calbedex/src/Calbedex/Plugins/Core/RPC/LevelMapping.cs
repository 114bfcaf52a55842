using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Container to hold level mapping information when exporting to Calbedex
    /// </summary>
    public class LevelMapping
    {
        /// <summary>
        /// Capture all available levels
        /// </summary>
        public List<ViewLevel> Levels { get; set; }
        /// <summary>
        /// Elevations of levels that are mapped
        /// </summary>
        public List<ResponseLevelsElevationMapping> ElevationMappings { get; set; }
    }

    /// <summary>
    /// Container class to hold Revit level elevations and their Calbedex counterparts as external ids
    /// </summary>
    public class ResponseLevelsElevationMapping
    {
        /// <summary>
        /// Revit level elevation
        /// </summary>
        public double Elevation { get; set; }
        /// <summary>
        /// Calbedex level identifier as an external id
        /// </summary>
        public string ExternalID { get; set; }
    }
}
