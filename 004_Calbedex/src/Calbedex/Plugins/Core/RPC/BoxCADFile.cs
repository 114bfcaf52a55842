/*
 * Holds one file's upload details as settable properties with no logic of its own: names, nullable
 * bln identifiers, version, a model flag, property values and status choices. Members tagged
 * DataMember with IsRequired false are marked as optional when serialized.
 */
using Calbedex.Plugins.Core.RPC.BigBlue;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ilo;

namespace Calbedex.Plugins.Core.RPC
{
    public class BoxCADFile
    {
        public string Name { get; set; }

        [DataMember(IsRequired = false)]
        public string ExistingBoxName { get; set; }

        public string ExternalID { get; set; }

        /// <summary>
        /// Nullable, so a file may carry no MasterID; AreaFileID and FolderID below follow the same
        /// rule.
        /// </summary>
        public bln? MasterID { get; set; }

        [DataMember(IsRequired = false)]
        public bln? AreaFileID { get; set; }

        public bln? FolderID { get; set; }

        public string Version { get; set; }

        public bool ModelFile { get; set; }

        public string AssetTypeName { get; set; }

        public List<BoxCADProperty> Properties { get; set; }

        [DataMember(IsRequired = false)]
        public bool StatusCodeRequired { get; set; }


        [DataMember(IsRequired = false)]
        public List<KeyValueRPC_IDString> SelectableStatusKeyValues { get; set; }


        [DataMember(IsRequired = false)]
        public bln? SelectedStatusID { get; set; }

        public string Path { get; set; }
    }
}
