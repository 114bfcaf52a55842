namespace Calbedex.Plugins.Core.RPC
{
    using System.Collections.Generic;
    
    /// <summary>
    /// Contains information on the result of the POST request.
    /// </summary>
    public class UploadResult
    {
        /// <summary>
        /// Gets or sets the numeric identifier for the building the model (this version) is assigned to.
        /// </summary>
        public int BuildingModelBaseID { get; set; }
        
        /// <summary>
        /// Gets or sets the numeric identifier for the uploaded model (this version).
        /// </summary>
        public int BuildingModelID { get; set; }
        
        /// <summary>
        /// Gets or sets the drawings of the upload.
        /// </summary>
        public List<UploadResultDrawingInfo> Drawings { get; set; }
    }
}
