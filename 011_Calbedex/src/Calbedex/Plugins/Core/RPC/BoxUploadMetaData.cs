/*
 * Carries the metadata sent with an upload: a file name, a list of key-value properties, a
 * DbePdfFilePath string, and nullable EntityId links for master, area file, folder, status code,
 * upload log and selected package. Each property passes straight through to its field, with no
 * checks. Any of the links can be left null, and the five members marked with
 * DataMember(IsRequired = false) are the ones a serializer honouring that attribute may find
 * missing.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class BoxUploadMetaData
    {
        private string filename;

        /// <summary>
        /// Nullable&lt;EntityId&gt; lets each link be absent instead of holding a default
        /// identifier.
        /// </summary>
        private System.Nullable<EntityId> masterId;

        private System.Nullable<EntityId> areaFileId;

        private System.Nullable<EntityId> folderId;

        /// <summary>
        /// Left null until assigned, and the setter keeps the caller's list reference rather than a
        /// copy.
        /// </summary>
        private  System.Collections.Generic.List<KeyValueRPC_IDString> properties;

        private System.Nullable<EntityId> statusCodeId;

        private string dbePdfFilePath;

        private System.Nullable<EntityId> uploadLogId;

        private System.Nullable<EntityId> selectedPackageId;

        public string Filename { get => filename; set => filename = value; }

        public System.Nullable<EntityId> MasterID { get => masterId; set => masterId = value; }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<EntityId> AreaFileID { get => areaFileId; set => areaFileId = value; }

        public System.Nullable<EntityId> FolderID { get => folderId; set => folderId = value; }

        public  System.Collections.Generic.List<KeyValueRPC_IDString> Properties { get => properties; set => properties = value; }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<EntityId> StatusCodeID { get => statusCodeId; set => statusCodeId = value; }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string DbePdfFilePath { get => dbePdfFilePath; set => dbePdfFilePath = value; }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<EntityId> UploadLogID { get => uploadLogId; set => uploadLogId = value; }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<EntityId> SelectedPackageID { get => selectedPackageId; set => selectedPackageId = value; }
    }
}
