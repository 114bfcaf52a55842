/*
 * Bundles the columns, folders, files and package choices an upload needs in one object, with
 * flags for showing the status column and requiring a package.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
	public class BoxCADUploadData
	{
		public List<BoxCADColumn> Columns { get; set; }
		public List<BoxCADFolder> Folders { get; set; }
		public List<BoxCADFile> Files { get; set; }

		[DataMember(IsRequired = false)]
		public bool ShowStatusColumn { get; set; }

		[DataMember(IsRequired = false)]
		public List<BoxCADPackageUploadItem> PackageUploadItems { get; set; }

		[DataMember(IsRequired = false)]
		public bool PackageRequired { get; set; }
	}

}
