namespace Calbedex.Plugins.Core.RPC
{
    using System.Collections.Generic;

    /// <summary>
    /// Upload data including meta data for a drawing or document
    /// </summary>
    public class BoxUploadMetaData
    {
        /// <summary>
        /// Filename 1234_-_Foundation_Solution.pdf
        /// </summary>
        private string filename;

        /// <summary>
        /// The document's MasterID, if known
        /// </summary>
        private System.Nullable<hu> masterID;

        /// <summary>
        /// AreaFileID of the drawing or document (on the server)
        /// </summary>
        private System.Nullable<hu> areaFileID;

        /// <summary>
        /// FolderID to upload the document into
        /// </summary>
        private System.Nullable<hu> folderID;

        /// <summary>
        /// Meta data properties for the document
        /// </summary>
        private List<KeyValueRPC_IDString> properties;

        /// <summary>
        /// StatusCodeID for creating a new document version
        /// </summary>
        private System.Nullable<hu> statusCodeID;

        /// <summary>
        /// Used when uploading a pdf file for a drawing
        /// </summary>
        private string dbePdfFilePath;

        /// <summary>
        /// The log id to use for the upload log for this upload, if a log already exists
        /// </summary>
        private System.Nullable<hu> uploadLogID;

        /// <summary>
        /// The ID of the package selected for getting dropped downloads
        /// </summary>
        private System.Nullable<hu> selectedPackageID;

        /// <summary>
        /// Filename 1234_-_Foundation_Solution.pdf
        /// </summary>
        public string Filename
        {
            // Stored as given; no path or extension check is made here.
            get
            {
                return this.filename;
            }

            set
            {
                this.filename = value;
            }
        }
        
        /// <summary>
        /// The document's MasterID, if known
        /// </summary>
        public System.Nullable<hu> MasterID
        {
            // Null means the master document is not known; an unset field starts as null, never as
            // zero.
            get
            {
                return this.masterID;
            }

            set
            {
                this.masterID = value;
            }
        }
        
        /// <summary>
        /// AreaFileID of the drawing or document (on the server)
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<hu> AreaFileID
        {
            // Optional on the wire; null when the sender omits it, which a receiver must tell
            // apart from a real ID.
            get
            {
                return this.areaFileID;
            }

            set
            {
                this.areaFileID = value;
            }
        }
        
        /// <summary>
        /// FolderID to upload the document into
        /// </summary>
        public System.Nullable<hu> FolderID
        {
            // Null means no target folder has been given.
            get
            {
                return this.folderID;
            }

            set
            {
                this.folderID = value;
            }
        }
        
        /// <summary>
        /// Meta data properties for the document
        /// </summary>
        public List<KeyValueRPC_IDString> Properties
        {
            // Null until assigned; an empty list and null are different states for the receiver.
            get
            {
                return this.properties;
            }

            set
            {
                this.properties = value;
            }
        }
        
        /// <summary>
        /// StatusCodeID for creating a new document version
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<hu> StatusCodeID
        {
            // Optional on the wire; null when no status code is sent for the new version.
            get
            {
                return this.statusCodeID;
            }

            set
            {
                this.statusCodeID = value;
            }
        }
        
        /// <summary>
        /// Used when uploading a pdf file for a drawing
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string DbePdfFilePath
        {
            // Optional on the wire and null unless a pdf is uploaded for a drawing.
            get
            {
                return this.dbePdfFilePath;
            }

            set
            {
                this.dbePdfFilePath = value;
            }
        }
        
        /// <summary>
        /// The log id to use for the upload log for this upload, if a log already exists
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<hu> UploadLogID
        {
            // Null means no upload log exists yet for this upload.
            get
            {
                return this.uploadLogID;
            }

            set
            {
                this.uploadLogID = value;
            }
        }
        
        /// <summary>
        /// The ID of the package selected for getting dropped downloads 
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<hu> SelectedPackageID
        {
            // Optional on the wire; null when no package has been selected.
            get
            {
                return this.selectedPackageID;
            }

            set
            {
                this.selectedPackageID = value;
            }
        }
    }
}
