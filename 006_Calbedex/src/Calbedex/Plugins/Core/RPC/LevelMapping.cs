namespace Calbedex.Plugins.Core.RPC
{
    using System.Collections.Generic;
    
    /// <summary>
    /// Contains all levels for an upload with ExternalIDs and mappings between uploaded levels and the levels inside Calbedex RPC.
    /// </summary>
    public class LevelMapping
    {
        /// <summary>
        /// Gets or sets the complete list of levels defined for this building/model.
        /// </summary>
        public List<ViewLevel> Levels { get; set; }
        
        /// <summary>
        /// Gets or sets the mappings between elevation values and level ExternalIDs.
        /// </summary>
        public List<ResponseLevelsElevationMapping> ElevationMappings { get; set; }
    }
}
