/*
 * Plain data shapes for an upload payload that hold values only and have no behaviour.
 * BoxCADUploadData groups column definitions, target folders, files and optional package items,
 * and each file carries its own list of BoxCADProperty values. Columns and file properties both
 * carry a PropertyDefinitionMasterID field. BoxCADSettings is separate and holds per-project flags
 * plus allowed extension lists for drawings and models.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class BoxCADColumn
    {
        public string Name { get; set; }

        public PropertyTypeEnum ValueType { get; set; }

        public int ColumnWidth { get; set; }

        public List<AssetTypeEnum> Types { get; set; }

        /// <summary>
        /// Same field name and type as BoxCADProperty.PropertyDefinitionMasterID, so a column and a
        /// file property can be compared on this ID.
        /// </summary>
        public long PropertyDefinitionMasterID { get; set; }
    }

    public class BoxCADFile
    {
        public string Name { get; set; }

        /// <summary>
        /// Members marked IsRequired = false may be absent from an incoming payload without failing
        /// deserialization, and then keep their default value.
        /// </summary>
        [DataMember(IsRequired = false)] public string ExistingBoxName { get; set; }

        public string ExternalID { get; set; }

        /// <summary>
        /// Nullable, unlike the non-nullable IDs on columns and properties, so a file may arrive
        /// without one.
        /// </summary>
        public long? MasterID { get; set; }

        [DataMember(IsRequired = false)] public long? AreaFileID { get; set; }

        public long? FolderID { get; set; }

        public string Version { get; set; }

        public bool ModelFile { get; set; }

        public string AssetTypeName { get; set; }

        public List<BoxCADProperty> Properties { get; set; }

        [DataMember(IsRequired = false)] public bool StatusCodeRequired { get; set; }

        [DataMember(IsRequired = false)] public List<KeyValueRPC_IDString> SelectableStatusKeyValues { get; set; }

        [DataMember(IsRequired = false)] public long? SelectedStatusID { get; set; }

        /// <summary>
        /// Sits alongside FolderID, so a file carries both a folder reference and a path string.
        /// </summary>
        public string Path { get; set; }
    }

    public class BoxCADFolder
    {
        public long ID { get; set; }

        public string Name { get; set; }

        public long? ParentID { get; set; }

        public bool HasWritePermission { get; set; }

        [DataMember(IsRequired = false)] public List<long> RequiredDrawingMetadata { get; set; }

        [DataMember(IsRequired = false)] public List<long> RequiredModelMetadata { get; set; }
    }

    public class BoxCADPackageUploadItem
    {
        public long? PackageID { get; set; }

        public string PackageName { get; set; }

        public string Description { get; set; }
    }

    public class BoxCADProperty
    {
        public long PropertyDefinitionMasterID { get; set; }

        public PropertyTypeEnum PropertyType { get; set; }

        public string DummyString { get; set; }

        /// <summary>
        /// Nullable, so a property may carry no date value at all.
        /// </summary>
        public System.DateTime? DummyDateTime { get; set; }

        public List<string> DropdownValues { get; set; }

        public string PropertyName { get; set; }
    }

    public class BoxCADSettings
    {
        public long ProjectID { get; set; }

        public bool HasBoxPage { get; set; }

        public bool UploadAllHiddden { get; set; }

        public bool BoxUploadRequired { get; set; }

        [DataMember(IsRequired = false)] public bool ShowUploadLogTextBox { get; set; }

        [DataMember(IsRequired = false)] public bool ShowPackages { get; set; }

        /// <summary>
        /// Drawing and model extensions are kept in two separate lists rather than one combined
        /// list.
        /// </summary>
        public List<string> AllowedDrawingExtension { get; set; }

        public List<string> AllowedModelExtension { get; set; }
    }

    public class BoxCADUploadData
    {
        public List<BoxCADColumn> Columns { get; set; }

        public List<BoxCADFolder> Folders { get; set; }

        public List<BoxCADFile> Files { get; set; }

        [DataMember(IsRequired = false)] public bool ShowStatusColumn { get; set; }

        [DataMember(IsRequired = false)] public List<BoxCADPackageUploadItem> PackageUploadItems { get; set; }

        /// <summary>
        /// Optional flag that sits next to PackageUploadItems on the same payload.
        /// </summary>
        [DataMember(IsRequired = false)] public bool PackageRequired { get; set; }
    }
}
