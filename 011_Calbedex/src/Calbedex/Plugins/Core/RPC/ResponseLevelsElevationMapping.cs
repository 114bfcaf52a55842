/*
 * Associates one elevation value with an ExternalID, as held in LevelMapping.ElevationMappings.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class ResponseLevelsElevationMapping
    {
        public double Elevation { get; set; }
        public string ExternalID { get; set; }
    }
}
