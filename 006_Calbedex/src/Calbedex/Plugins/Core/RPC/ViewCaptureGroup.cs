namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Capture group element in Calbedex RPC.
    /// </summary>
    public class ViewCaptureGroup
    {
        /// <summary>
        /// Gets or sets the capture group id.
        /// </summary>
        public int ID { get; set; }
        
        /// <summary>
        /// Gets or sets the capture group name.
        /// </summary>
        public string Name { get; set; }
    }
}
