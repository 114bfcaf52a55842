/*
 * Returns levels together with a list that ties each elevation value to an external ID.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class LevelMapping
    {
        public List<ViewLevel> Levels { get; set; }
        public List<ResponseLevelsElevationMapping> ElevationMappings { get; set; }
    }

    public class ResponseLevelsElevationMapping
    {
        public double Elevation { get; set; }
        public string ExternalID { get; set; }
    }
}
