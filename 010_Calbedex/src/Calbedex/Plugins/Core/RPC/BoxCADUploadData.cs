/*
 * Carries the data for a CAD file upload as plain properties: lists of columns, folders, files and
 * package upload items, plus two flags. Each property reads and writes its backing field directly,
 * with no checks or copies, so a list passed in or read out stays the same instance the caller
 * holds.
 */
namespace Calbedex.Plugins.Core.RPC
{
    using System.Collections.Generic;

    /// <summary>
    /// For uploading CAD files
    /// </summary>
    public class BoxCADUploadData
    {
        /// <summary>
        /// Null until set, because no constructor fills any list, so callers must handle null
        /// Columns, Folders, Files and PackageUploadItems.
        /// </summary>
        private List<BoxCADColumn> columns;

        private List<BoxCADFolder> folders;

        private List<BoxCADFile> files;

        /// <summary>
        /// Stays false if never assigned, as does packageRequired.
        /// </summary>
        private bool showStatusColumn;

        private List<BoxCADPackageUploadItem> packageUploadItems;

        private bool packageRequired;

        public List<BoxCADColumn> Columns
        {
            get
            {
                return this.columns;
            }

            set
            {
                this.columns = value;
            }
        }

        public List<BoxCADFolder> Folders
        {
            get
            {
                return this.folders;
            }

            set
            {
                this.folders = value;
            }
        }

        public List<BoxCADFile> Files
        {
            get
            {
                return this.files;
            }

            set
            {
                this.files = value;
            }
        }

        /// <summary>
        /// ShowStatusColumn, PackageUploadItems and PackageRequired are the only members marked as
        /// data members with IsRequired set to false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool ShowStatusColumn
        {
            get
            {
                return this.showStatusColumn;
            }

            set
            {
                this.showStatusColumn = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public List<BoxCADPackageUploadItem> PackageUploadItems
        {
            get
            {
                return this.packageUploadItems;
            }

            set
            {
                this.packageUploadItems = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool PackageRequired
        {
            get
            {
                return this.packageRequired;
            }

            set
            {
                this.packageRequired = value;
            }
        }
    }
}
