/*
 * Describes one upload: the file name, optional master, area file, folder, status code, upload log
 * and package ids, a list of id-to-string properties, and an optional PDF path.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class BoxUploadMetaData
    {
        public string Filename { get; set; }

        /// <summary>
        /// Every id here is nullable, so null marks a reference that was not given.
        /// </summary>
        public EntityId? MasterID { get; set; }

        [DataMember(IsRequired = false)]
        public EntityId? AreaFileID { get; set; }

        public EntityId? FolderID { get; set; }

        public List<KeyValueRPC_IDString> Properties { get; set; }

        [DataMember(IsRequired = false)]
        public EntityId? StatusCodeID { get; set; }

        [DataMember(IsRequired = false)]
        public string DbePdfFilePath { get; set; }

        [DataMember(IsRequired = false)]
        public EntityId? UploadLogID { get; set; }

        [DataMember(IsRequired = false)]
        public EntityId? SelectedPackageID { get; set; }
    }
}
