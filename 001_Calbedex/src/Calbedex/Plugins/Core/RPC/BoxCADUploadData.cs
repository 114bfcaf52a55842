/*
 * Data contract bundling what an upload view needs: column entries, the folder list, the file
 * list, optional package entries, and flags for showing the status column and for requiring a
 * package.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    [DataContract]
    public class BoxCADUploadData
    {
        [DataMember]
        public List<BoxCADColumn> Columns { get; set; }

        [DataMember]
        public List<BoxCADFolder> Folders { get; set; }

        [DataMember]
        public List<BoxCADFile> Files { get; set; }

        [DataMember(IsRequired = false)]
        public bool ShowStatusColumn { get; set; } = false;

        [DataMember(IsRequired = false)]
        public List<BoxCADPackageUploadItem> PackageUploadItems { get; set; } = null;

        [DataMember(IsRequired = false)]
        public bool PackageRequired { get; set; } = false;
    }
}
