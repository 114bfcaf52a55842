/*
 * Mutable bag of optional upload settings: nullable int identifiers stay null when unset, and
 * Properties is not initialized, so it is null until a caller assigns a list.
 */
using System.Collections.Generic;

using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad
{
    internal class BoxUploadMetaData
    {
        public string Filename { get; set; }
        public int? MasterID { get; set; }
        public int? AreaFileID { get; set; }
        public int? FolderID { get; set; }
        public List<KeyValueRpc_IdString> Properties { get; set; }
        public int? StatusCodeID { get; set; }
        public string DbePdfFilePath { get; set; }
        public int? UploadLogID { get; set; }
        public int? SelectedPackageID { get; set; }
    }
}
