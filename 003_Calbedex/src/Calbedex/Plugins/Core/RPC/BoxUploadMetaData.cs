/*
 * Carries the details sent with one upload: a file name, several optional entity ids, a list of
 * id-to-string properties and a PDF path. It only holds data: each property reads and writes its
 * private field directly with no checks, so any member may be null until a caller sets it.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class BoxUploadMetaData
    {
        string filename;
        EntityId? masterID;
        EntityId? areaFileID;
        EntityId? folderID;
        List<KeyValueRPC_IDString> properties;
        EntityId? statusCodeID;
        string dbePdfFilePath;
        EntityId? uploadLogID;
        EntityId? selectedPackageID;

        public string Filename { get => filename; set => filename = value; }
        public EntityId? MasterID { get => masterID; set => masterID = value; }
        /// <summary>
        /// Members with this attribute are marked as not required for data-contract serialization,
        /// so they may be left unset.
        /// </summary>
        [DataMember(IsRequired = false)]
        public EntityId? AreaFileID { get => areaFileID; set => areaFileID = value; }
        public EntityId? FolderID { get => folderID; set => folderID = value; }
        public List<KeyValueRPC_IDString> Properties { get => properties; set => properties = value; }
        [DataMember(IsRequired = false)]
        public EntityId? StatusCodeID { get => statusCodeID; set => statusCodeID = value; }
        [DataMember(IsRequired = false)]
        public string DbePdfFilePath { get => dbePdfFilePath; set => dbePdfFilePath = value; }
        [DataMember(IsRequired = false)]
        public EntityId? UploadLogID { get => uploadLogID; set => uploadLogID = value; }
        [DataMember(IsRequired = false)]
        public EntityId? SelectedPackageID { get => selectedPackageID; set => selectedPackageID = value; }
    }
}
