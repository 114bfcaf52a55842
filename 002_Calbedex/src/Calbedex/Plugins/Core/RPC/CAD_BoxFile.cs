
namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// One file row in the upload data, with its property values and status and asset type
    /// dropdowns.
    /// </summary>
    public class CAD_BoxFile
    {
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string ExistingBoxName { get; set; }

        public string ExternalID { get; set; }

        public System.Nullable<EntityId> MasterID { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<EntityId> AreaFileID { get; set; }

        public System.Nullable<EntityId> FolderID { get; set; }

        public string Version { get; set; }

        public bool ModelFile { get; set; }

        public string AssetTypeName { get; set; }

        public System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.CAD_BoxProperty> Properties { get; set; }

        /// <summary>
        /// Optional. When omitted it deserializes as false, so no status code is demanded.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public bool StatusCodeRequired { get; set; }

        /// <summary>
        /// Optional list of status choices. It may be null rather than empty when absent.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.KeyValueRPC_IDString> SelectableStatusKeyValues { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public System.Nullable<EntityId> SelectedStatusID { get; set; }

        public string Path { get; set; }

        public Calbedex.Plugins.Core.RPC.CAD_Dropdown AssetTypeDropdown { get; set; }

        public Calbedex.Plugins.Core.RPC.CAD_Dropdown StatusDropdown { get; set; }
    }
}
