using Calbedex.Plugins.Core.RPC;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// These settings control whether the BoxCAD page will be visible and if the model will upload to BoxCAD.
    /// </summary>
    public class BoxCADSettings
    {
        /// <summary>
        /// BoxCAD internal ID of the project / container
        /// </summary>
        public EntityId ProjectID { get; set; }
        /// <summary>
        /// Controls whether the BoxCAD page will be visible or not
        /// </summary>
        public bool HasBoxPage { get; set; }
        /// <summary>
        /// This is a plain flag with no doc comment; its meaning is given only by its name.
        /// </summary>
        public bool UploadAllHiddden { get; set; }
        /// <summary>
        /// Whether the model is required to be uploaded to BoxCAD
        /// </summary>
        public bool BoxUploadRequired { get; set; }
        [DataMember(IsRequired = false)]

        public bool ShowUploadLogTextBox { get; set; }
        [DataMember(IsRequired = false)]

        public bool ShowPackages { get; set; }
        /// <summary>
        /// List of the allowed file extensions for drawings
        /// </summary>
        public List<string> AllowedDrawingExtension { get; set; }

        /// <summary>
        /// List of the allowed file extensions for models
        /// </summary>
        public List<string> AllowedModelExtension { get; set; }
    }
}
