/*
 * Carries one file's upload data across the RPC layer: its names, master, area-file and folder
 * IDs, version, a model-file flag, metadata properties and an optional status choice. Every member
 * is a plain settable property with no validation, so keeping the fields consistent is up to the
 * code that fills and reads it.
 */
using System;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class BoxCADFile
    {
        private ModelItemDLXId? masterID;
        private bool modelFile;

        public string Name { get; set; }

        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string ExistingBoxName { get; set; }

        public string ExternalID { get; set; }
        /// <summary>
        /// Backed by the masterID field with no extra logic, so it behaves like an auto-property;
        /// ModelFile works the same way through modelFile.
        /// </summary>
        public ModelItemDLXId? MasterID { get => this.masterID; set => this.masterID = value; }

        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public ModelItemDLXId? AreaFileID { get; set; }

        public ModelItemDLXId? FolderID { get; set; }

        public string Version { get; set; }
        public bool ModelFile { get => this.modelFile; set => this.modelFile = value; }
        public string AssetTypeName { get; set; }

        // Metadata properties
        public List<BoxCADProperty> Properties { get; set; }

        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool StatusCodeRequired { get; set; }

        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public List<KeyValueRPC_IDString> SelectableStatusKeyValues { get; set; }

        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public ModelItemDLXId? SelectedStatusID { get; set; }

        public string Path { get; set; }
    }
}
