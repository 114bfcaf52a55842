/*
 * Names one package item for upload, with an optional long PackageID and a description.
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
