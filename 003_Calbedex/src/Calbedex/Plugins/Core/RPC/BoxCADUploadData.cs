/*
 * Bundles the columns, folders and files for a CAD upload together with display and package flags.
 * The type only holds data, so any list may be null, and no link between the lists is checked.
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
