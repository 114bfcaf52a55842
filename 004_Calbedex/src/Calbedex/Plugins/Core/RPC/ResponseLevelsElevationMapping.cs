/*
 * Links one elevation value to an external ID.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class ResponseLevelsElevationMapping
    {
        public double Elevation { get; set; }

        public string ExternalID { get; set; }
    }
}
