namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Maps an elevation value to the ExternalID of a level.
    /// </summary>
    public class ResponseLevelsElevationMapping
    {
        /// <summary>
        /// Gets or sets the elevation of the level.
        /// </summary>
        public double Elevation { get; set; }
        
        /// <summary>
        /// Gets or sets the ExternalID of the level at this elevation.
        /// </summary>
        public string ExternalID { get; set; }
    }
}
