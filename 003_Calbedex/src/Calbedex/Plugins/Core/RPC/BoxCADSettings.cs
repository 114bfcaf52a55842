/*
 * Carries project-level CAD upload settings as plain settable members, and nothing here checks
 * them or links them to each other.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class BoxCADSettings
    {
        public EntityId ProjectID { get; set; }
        public bool HasBoxPage { get; set; }
        public bool UploadAllHiddden { get; set; }
        public bool BoxUploadRequired { get; set; }
        [DataMember(IsRequired = false)]
        public bool ShowUploadLogTextBox { get; set; }
        [DataMember(IsRequired = false)]
        public bool ShowPackages { get; set; }
        /// <summary>
        /// Extension strings are stored as given, and this type enforces no format on them.
        /// </summary>
        public List<string> AllowedDrawingExtension { get; set; }
        public List<string> AllowedModelExtension { get; set; }
    }
}
