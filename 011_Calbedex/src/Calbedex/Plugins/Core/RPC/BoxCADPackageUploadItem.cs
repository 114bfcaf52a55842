/*
 * A package entry for upload, whose PackageID may be null.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class BoxCADPackageUploadItem
    {
        public long? PackageID { get; set; }
        public string PackageName { get; set; }
        public string Description { get; set; }
    }
}
