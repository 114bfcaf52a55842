namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// A package that uploads can be added to; PackageID may be null.
    /// </summary>
    public class BoxCADPackageUploadItem
    {
        /// <summary>
        /// PackageID
        /// </summary>
        public long? PackageID { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        public string PackageName { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; set; }
    }
}
