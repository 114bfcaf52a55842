/*
 * Bundles the data for one upload view: column definitions, folders, files, optional package
 * items, and flags for the status column and the package requirement.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class BoxCADUploadData
    {
        public List<BoxCADColumn> Columns { get; set; }
        public List<BoxCADFolder> Folders { get; set; }
        public List<BoxCADFile> Files { get; set; }

        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool ShowStatusColumn { get; set; }

        /// <summary>
        /// Optional in serialized data, so it may be null after deserialization.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public List<BoxCADPackageUploadItem> PackageUploadItems { get; set; }

        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool PackageRequired { get; set; }
    }
}
