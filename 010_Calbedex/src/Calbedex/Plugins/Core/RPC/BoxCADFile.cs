/*
 * Holds one CAD file's descriptive data: its name, identifiers, target folder, version, model-file
 * flag, asset type name, property values, status choices and path.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class BoxCADFile
    {
        public string Name { get; set; }

        [DataMember(IsRequired = false)]
        public string ExistingBoxName { get; set; }

        public string ExternalID { get; set; }

        /// <summary>
        /// MasterID, AreaFileID, FolderID and SelectedStatusID are nullable, so each can be left
        /// without a value instead of holding a default.
        /// </summary>
        public hu? MasterID { get; set; }

        [DataMember(IsRequired = false)]
        public hu? AreaFileID { get; set; }

        public hu? FolderID { get; set; }

        public string Version { get; set; }

        public bool ModelFile { get; set; }

        public string AssetTypeName { get; set; }

        public List<BoxCADProperty> Properties { get; set; }

        [DataMember(IsRequired = false)]
        public bool StatusCodeRequired { get; set; }

        [DataMember(IsRequired = false)]
        public List<KeyValueRPC_IDString> SelectableStatusKeyValues { get; set; }

        [DataMember(IsRequired = false)]
        public hu? SelectedStatusID { get; set; }

        public string Path { get; set; }
    }

}
