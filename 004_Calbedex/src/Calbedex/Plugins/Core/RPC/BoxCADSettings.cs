/*
 * Carries per-project upload settings: a bln ProjectID, flags for the box page, uploads and log or
 * package display, and lists of allowed drawing and model extensions.
 */
using ilo;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class BoxCADSettings
    {
        public ilo.bln ProjectID { get; set; }

        public bool HasBoxPage { get; set; }

        public bool UploadAllHiddden { get; set; }

        public bool BoxUploadRequired { get; set; }


        /// <summary>
        /// These two flags use the fully qualified DataMember attribute and are marked as optional
        /// when serialized.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember(IsRequired = false)]
        public bool ShowUploadLogTextBox { get; set; }


        [global::System.Runtime.Serialization.DataMember(IsRequired = false)]
        public bool ShowPackages { get; set; }

        public List<string> AllowedDrawingExtension { get; set; }

        public List<string> AllowedModelExtension { get; set; }
    }
}
