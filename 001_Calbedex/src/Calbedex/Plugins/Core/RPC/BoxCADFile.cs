/*
 * Data contract for one file in an upload exchange: its name, identifiers, target folder, version,
 * a model flag, asset type, custom property values and an optional status selection. Only members
 * marked DataMember are serialized.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Calbedex.Plugins.Core.RPC
{
    [DataContract]
    public class BoxCADFile
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember(IsRequired = false)]
        public string ExistingBoxName { get; set; }

        [DataMember]
        public string ExternalID { get; set; }

        [DataMember]
        public LongKey? MasterID { get; set; }

        [DataMember(IsRequired = false)]
        public LongKey? AreaFileID { get; set; }

        [DataMember]
        public LongKey? FolderID { get; set; }

        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public bool ModelFile { get; set; }

        [DataMember]
        public string AssetTypeName { get; set; }

        [DataMember]
        public List<BoxCADProperty> Properties { get; set; }

        [DataMember(IsRequired = false)]
        public bool StatusCodeRequired { get; set; } = false;

        [DataMember(IsRequired = false)]
        public List<KeyValueRPC_IDString> SelectableStatusKeyValues { get; set; } = null;

        [DataMember(IsRequired = false)]
        public LongKey? SelectedStatusID { get; set; } = null;

        /// <summary>
        /// Path has no DataMember attribute, and the class opts in with DataContract, so neither
        /// DataContractSerializer nor Json.NET serializes it; it lives only on the local object.
        /// </summary>
        public string Path { get; set; }
    }
}
