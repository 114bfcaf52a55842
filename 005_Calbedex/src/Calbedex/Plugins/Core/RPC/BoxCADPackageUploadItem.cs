/*
 * Names one package with an optional nullable ID and a description.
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
