/*
 * Data contract of per-project upload settings: flags that switch page, upload and display
 * behaviour, plus separate lists of allowed extensions for drawings and for models.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    [DataContract]
    public class BoxCADSettings
    {
        [DataMember]
        public LongKey ProjectID { get; set; }

        [DataMember]
        public bool HasBoxPage { get; set; }

        [DataMember]
        public bool UploadAllHiddden { get; set; }

        [DataMember]
        public bool BoxUploadRequired { get; set; }

        /// <summary>
        /// DataContractSerializer skips initializers, but a missing value still ends up false, the
        /// CLR default.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool ShowUploadLogTextBox { get; set; } = false;

        [DataMember(IsRequired = false)]
        public bool ShowPackages { get; set; } = false;

        [DataMember]
        public List<string> AllowedDrawingExtension { get; set; }

        [DataMember]
        public List<string> AllowedModelExtension { get; set; }
    }
}
