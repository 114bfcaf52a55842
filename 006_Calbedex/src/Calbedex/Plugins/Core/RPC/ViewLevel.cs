namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Information about a level.
    /// </summary>
    public class ViewLevel
    {
        /// <summary>
        /// Gets or sets the name of the level.
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// Gets or sets the ExternalID of the level.
        /// </summary>
        public string ExternalID { get; set; }
        
        /// <summary>
        /// Gets or sets the elevation of the level in millimeters.
        /// </summary>
        public System.Nullable<double> Elevation { get; set; }
        
        /// <summary>
        /// Gets or sets the name of the default drawing for this level.
        /// </summary>
        public string DefaultDrawingName { get; set; }
        
        /// <summary>
        /// Gets or sets the external ID of the default drawing for this level.
        /// </summary>
        public string DefaultDrawingExternalID { get; set; }
        
        /// <summary>
        /// Gets or sets the user type for this level (Regular, Roof, etc.).
        /// </summary>
        public LevelUserTypeEnum UserType { get; set; }
    }
}
