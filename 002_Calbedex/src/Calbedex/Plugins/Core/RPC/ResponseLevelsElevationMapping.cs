/*
 * Pairs one elevation value with an external identifier as two plain read/write properties; the
 * elevation reads as 0 and the identifier as null until set.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class ResponseLevelsElevationMapping
    {
        private double elevation;
        private string externalID;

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
    }
}
