namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Represents a level in a building for use when uploading models to Calbedex RPC.
    /// </summary>
    public class LevelInfo
    {
        /// <summary>
        /// Gets or sets the unique identifier for this level. If a level with the same ExternalID exists,
        /// it will be updated. If not, a new level will be created.
        /// </summary>
        public string ExternalID { get; set; }
        
        /// <summary>
        /// Gets or sets the name of the level.
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// Gets or sets the elevation (height) of the level in millimeters, with origin at 0.
        /// </summary>
        public double Elevation { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether the level contains 3D geometry.
        /// </summary>
        public bool Has3D { get; set; }
        
        /// <summary>
        /// Gets or sets the external ID of the default drawing for this level. If not set or null, a new empty drawing will be created.
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public string DefaultDrawingExternalID { get; set; }
        
        /// <summary>
        /// Gets or sets the user type for this level (Regular, Roof, etc.).
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public LevelUserTypeEnum UserType { get; set; }
    }
}
