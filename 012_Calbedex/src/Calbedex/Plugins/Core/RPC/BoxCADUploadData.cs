/*
 * Groups the columns, folders and files of a CAD upload with optional package settings, as a plain
 * property bag with no behaviour of its own.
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


        /// <summary>
        /// Unset bools read as false and unset lists as null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool ShowStatusColumn { get; set; }

        [DataMember(IsRequired = false)]
        public List<BoxCADPackageUploadItem> PackageUploadItems { get; set; }

        [DataMember(IsRequired = false)]
        public bool PackageRequired { get; set; }
    }
}
