/*
 * Carries the metadata sent with a box upload: a file name, optional entity ids for the master,
 * area file, folder, status code, upload log and selected package, a list of id-to-string
 * properties, and a DbePdfFilePath. Each id is nullable, so a null id means that no entity is
 * given.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class BoxUploadMetaData
    {
        public string Filename { get; set; }

        public System.Nullable<EntityId> MasterID { get; set; }

        /// <summary>
        /// AreaFileID and every later attributed member are flagged IsRequired = false. Filename,
        /// MasterID, FolderID and Properties carry no such attribute.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<EntityId> AreaFileID { get; set; }

        public System.Nullable<EntityId> FolderID { get; set; }

        public System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.KeyValueRPC_IDString> Properties { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<EntityId> StatusCodeID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string DbePdfFilePath { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<EntityId> UploadLogID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<EntityId> SelectedPackageID { get; set; }
    }
}
