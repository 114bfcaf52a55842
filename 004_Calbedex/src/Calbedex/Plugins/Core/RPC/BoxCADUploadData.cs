/*
 * Bundles column, folder and file lists, optional package items and two optional flags into one
 * object.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Calbedex.Plugins.Core.BigBlue;

namespace Calbedex.Plugins.Core.RPC
{
    public class BoxCADUploadData
    {
        public List<BoxCADColumn> Columns { get; set; }

        /// <summary>
        /// Folders and files are only related through bln values, and nothing here checks that a
        /// file's FolderID matches a listed folder.
        /// </summary>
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
