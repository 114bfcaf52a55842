/*
 * Holds per-project upload settings: display flags, an upload-required flag and the allowed
 * extension lists for drawings and for models.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class BoxCADSettings
    {
        public ModelItemDLXId ProjectID { get; set; }
        public bool HasBoxPage { get; set; }
        public bool UploadAllHiddden { get; set; }

        /// <summary>
        /// IsRequired = false lets a serialized payload leave this out, and it then keeps the bool
        /// default, false.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool ShowPackages {  get; set; }

        public bool BoxUploadRequired { get; set; }

        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool ShowUploadLogTextBox { get; set; }

        public List<string> AllowedDrawingExtension { get; set; }
        public List<string> AllowedModelExtension { get; set; }
    }
}
