namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Contains restrictions that apply to the selected Project/User from the server.
    /// </summary>
    public class SiteRestrictions
    {
        /// <summary>
        /// Gets or sets the maximum number of 3D building elements (polygons) allowed for this project.
        /// </summary>
        public int MaxBuildingPolygons { get; set; }
        
        /// <summary>
        /// Gets or sets the number of 3D building elements (polygons) currently used in this project.
        /// </summary>
        public int UsedBuildingPolygons { get; set; }
        
        /// <summary>
        /// Gets or sets the maximum number of drawings allowed for this project.
        /// </summary>
        public int MaxDrawings { get; set; }
        
        /// <summary>
        /// Gets or sets the number of drawings currently used in this project.
        /// </summary>
        public int UsedDrawings { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether the project already contains any building elements.
        /// </summary>
        public bool HasElements { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether surroundings are allowed for this project.
        /// </summary>
        public bool Surroundings { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether levels are allowed for this project.
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public bool LevelsAllowed { get; set; }
    }
}
