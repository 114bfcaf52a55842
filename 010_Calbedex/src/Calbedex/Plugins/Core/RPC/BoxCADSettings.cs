/*
 * Holds project-level flags for a box page, hidden uploads, required uploads, the upload log box
 * and packages, plus the file extensions allowed for drawings and for models.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class BoxCADSettings
    {
        public hu ProjectID { get; set; }

        public bool HasBoxPage { get; set; }

        public bool UploadAllHiddden { get; set; }

        public bool BoxUploadRequired { get; set; }

        [DataMember(IsRequired = false)]
        public bool ShowUploadLogTextBox { get; set; }

        [DataMember(IsRequired = false)]
        public bool ShowPackages { get; set; }

        public List<string> AllowedDrawingExtension { get; set; }

        public List<string> AllowedModelExtension { get; set; }
    }

}
