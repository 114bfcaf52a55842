/*
 * Holds the descriptive data sent with an upload: the file name, the master, area file and folder
 * IDs, key-value properties, and optional status, PDF path, log and package identifiers. It has no
 * behavior.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class BoxUploadMetaData
    {
        public string Filename { get; set; }
        /// <summary>
        /// The nullable IDs let an unset target be told apart from zero.
        /// </summary>
        public int? MasterID { get; set; }
        [DataMember(IsRequired = false)]
        public int? AreaFileID { get; set; }
        public int? FolderID { get; set; }

        public List<KeyValueRPC_IDString> Properties { get; set; }

        [DataMember(IsRequired = false)]
        public int? StatusCodeID { get; set; }
        [DataMember(IsRequired = false)]
        public string DbePdfFilePath { get; set; }

        [DataMember(IsRequired = false)]
        public int? UploadLogID { get; set; }
        [DataMember(IsRequired = false)]
        public int? SelectedPackageID { get; set; }
    }
}
