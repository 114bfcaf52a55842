namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Contains information on the current validity of the plugin version used and the existence of more recent versions/builds.
    /// </summary>
    public class ResponseVersionInfo
    {
        /// <summary>
        /// Gets or sets a value indicating whether the currently used plugin version is valid for uploading.
        /// </summary>
        public bool VersionValid { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether a new version/build of the plugin is available.
        /// </summary>
        public bool NewVersionAvailable { get; set; }
        
        /// <summary>
        /// Gets or sets additional information about version status (can be plain text).
        /// </summary>
        public string ExtraInformation { get; set; }
    }
}
