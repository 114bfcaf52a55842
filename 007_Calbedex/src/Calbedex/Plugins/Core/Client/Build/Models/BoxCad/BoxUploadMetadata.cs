using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad
{
    /// <summary>
    /// Details that go with a file upload: target folder, properties, status and chosen package.
    /// </summary>
    internal class BoxUploadMetaData
    {
        /// <summary>
        /// Filename of the file containing Upload Tool information (to be shown in log)
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// MasterID of (BOX CAD) Master (only needed for UploadTool)
        /// </summary>
        public BoxCadId? MasterID { get; set; }

        /// <summary>
        /// AreaID of Area (only needed for UploadTool)
        /// </summary>
        public BoxCadId? AreaFileID { get; set; }

        /// <summary>
        /// FolderID (only needed for UploadTool)
        /// </summary>
        public BoxCadId? FolderID { get; set; }

        /// <summary>
        /// Extra properties sent with the upload; not initialised, so null until assigned.
        /// </summary>
        public List<KeyValueRpc_IdString> Properties { get; set; }

        /// <summary>
        /// Result status code
        /// </summary>
        public BoxCadId? StatusCodeID { get; set; }

        public string DbePdfFilePath { get; set; }

        /// <summary>
        /// Add log Ok message or log Warning message
        /// </summary>
        public BoxCadId? UploadLogID { get; set; }

        /// <summary>
        /// Nullable, so no package chosen is distinguishable from a real id.
        /// </summary>
        public BoxCadId? SelectedPackageID { get; set; }
    }
}
