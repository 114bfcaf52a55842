namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Contains information about a drawing in the upload result.
    /// </summary>
    public class UploadResultDrawingInfo
    {
        /// <summary>
        /// Gets or sets the external identifier for the drawing.
        /// </summary>
        public string ExternalID { get; set; }
        
        /// <summary>
        /// Gets or sets the numeric identifier for the drawing.
        /// </summary>
        public int ID { get; set; }
    }
}
