/*
 * Plain data holders for the RPC layer: a box file with its properties, status choices and two
 * dropdowns; upload data that bundles columns, properties and existing files; dropdowns and their
 * entries; small two-, three- and four-double vectors; and several key/value pair shapes. Every
 * type is private fields behind get/set properties with no logic, so nothing validates, copies or
 * links values. CAD_BoxFile and CAD_BoxUploadData reach CAD_BoxProperty and CAD_Dropdown only
 * through the references they hold.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// No field is initialized, so strings, lists and dropdowns start as null and bools as false
    /// until a caller or a deserializer assigns them.
    /// </summary>
    public class CAD_BoxFile
    {
        string name;
        string existingBoxName;
        string externalID;
        /// <summary>
        /// These three ids are declared nullable, so a missing master, area file or folder can be
        /// told apart from a set id.
        /// </summary>
        RPC_ID? masterID;
        RPC_ID? areaFileID;
        RPC_ID? folderID;
        string version;
        bool modelFile;
        string assetTypeName;
        List<CAD_BoxProperty> properties;
        bool statusCodeRequired;
        /// <summary>
        /// Each choice pairs an RPC_ID key with a string value; SelectedStatusID is a separate
        /// field, and nothing here checks that it matches a key in this list.
        /// </summary>
        List<KeyValueRPC_IDString> selectableStatusKeyValues;
        RPC_ID? selectedStatusID;
        string path;
        CAD_Dropdown assetTypeDropdown;
        CAD_Dropdown statusDropdown;

        public string Name { get => name; set => name = value; }
        /// <summary>
        /// IsRequired = false lets DataContract serialization read data in which this member is
        /// absent; only four properties in this class carry the flag.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string ExistingBoxName { get => existingBoxName; set => existingBoxName = value; }
        public string ExternalID { get => externalID; set => externalID = value; }
        public RPC_ID? MasterID { get => masterID; set => masterID = value; }
        [DataMember(IsRequired = false)]
        public RPC_ID? AreaFileID { get => areaFileID; set => areaFileID = value; }
        public RPC_ID? FolderID { get => folderID; set => folderID = value; }
        public string Version { get => version; set => version = value; }
        public bool ModelFile { get => modelFile; set => modelFile = value; }
        public string AssetTypeName { get => assetTypeName; set => assetTypeName = value; }
        public List<CAD_BoxProperty> Properties { get => properties; set => properties = value; }
        [DataMember(IsRequired = false)]
        public bool StatusCodeRequired { get => statusCodeRequired; set => statusCodeRequired = value; }
        [DataMember(IsRequired = false)]
        public List<KeyValueRPC_IDString> SelectableStatusKeyValues { get => selectableStatusKeyValues; set => selectableStatusKeyValues = value; }
        [DataMember(IsRequired = false)]
        public RPC_ID? SelectedStatusID { get => selectedStatusID; set => selectedStatusID = value; }
        public string Path { get => path; set => path = value; }
        public CAD_Dropdown AssetTypeDropdown { get => assetTypeDropdown; set => assetTypeDropdown = value; }
        public CAD_Dropdown StatusDropdown { get => statusDropdown; set => statusDropdown = value; }
    }

    /// <summary>
    /// Text, date and dropdown values sit side by side with PropertyType stored next to them;
    /// nothing here forces only the value matching that type to be set.
    /// </summary>
    public class CAD_BoxProperty
    {
        string propertyName;
        bool isEditable;
        bool isEdited;
        RPC_ID propertyDefinitionMasterID;
        PropertyTypeEnum propertyType;
        string textValue;
        DateTime? dateTimeValue;
        CAD_Dropdown dropdownValue;
        List<AssetTypeEnum> requiredForAssetTypes;

        public string PropertyName { get => propertyName; set => propertyName = value; }
        public bool IsEditable { get => isEditable; set => isEditable = value; }
        /// <summary>
        /// IsEditable and IsEdited are independent, so the setter does not stop IsEdited being true
        /// on a property that is not editable.
        /// </summary>
        public bool IsEdited { get => isEdited; set => isEdited = value; }
        public RPC_ID PropertyDefinitionMasterID { get => propertyDefinitionMasterID; set => propertyDefinitionMasterID = value; }
        public PropertyTypeEnum PropertyType { get => propertyType; set => propertyType = value; }
        public string TextValue { get => textValue; set => textValue = value; }
        public DateTime? DateTimeValue { get => dateTimeValue; set => dateTimeValue = value; }
        public CAD_Dropdown DropdownValue { get => dropdownValue; set => dropdownValue = value; }
        /// <summary>
        /// Stays null until assigned, so callers must handle a null list as well as an empty one.
        /// </summary>
        public List<AssetTypeEnum> RequiredForAssetTypes { get => requiredForAssetTypes; set => requiredForAssetTypes = value; }
    }

    /// <summary>
    /// Groups the columns, shared property definitions and already existing files; each list is
    /// null until it is set.
    /// </summary>
    public class CAD_BoxUploadData
    {
        List<BoxCADColumn> columns;
        List<CAD_BoxProperty> properties;
        List<CAD_BoxFile> existingFiles;

        public List<BoxCADColumn> Columns { get => columns; set => columns = value; }
        public List<CAD_BoxProperty> Properties { get => properties; set => properties = value; }
        public List<CAD_BoxFile> ExistingFiles { get => existingFiles; set => existingFiles = value; }
    }

    /// <summary>
    /// Value, SelectedKey, OriginalKey and SelectedEntry are stored separately, so changing
    /// SelectedKey does not update SelectedEntry or Value, and SelectedEntry need not be one of
    /// Entries.
    /// </summary>
    public class CAD_Dropdown
    {
        string value;
        string selectedKey;
        string originalKey;
        CAD_DropdownEntry selectedEntry;
        List<CAD_DropdownEntry> entries;

        /// <summary>
        /// The field shares its name with the setter's implicit value parameter, so the setter
        /// needs this.value; without it the parameter would be assigned to itself and the field
        /// would never change.
        /// </summary>
        public string Value { get => value; set => this.value = value; }
        public string SelectedKey { get => selectedKey; set => selectedKey = value; }
        public string OriginalKey { get => originalKey; set => originalKey = value; }
        public CAD_DropdownEntry SelectedEntry { get => selectedEntry; set => selectedEntry = value; }
        public List<CAD_DropdownEntry> Entries { get => entries; set => entries = value; }
    }

    public class CAD_DropdownEntry
    {
        string key;
        string displayValue;
        string details;
        string id;

        public string Key { get => key; set => key = value; }
        public string DisplayValue { get => displayValue; set => displayValue = value; }
        public string Details { get => details; set => details = value; }
        public string Id { get => id; set => id = value; }
    }

    /// <summary>
    /// All components default to 0 until assigned.
    /// </summary>
    public class DoubleFour
    {
        double x;
        double y;
        double z;
        double w;

        public double X { get => x; set => x = value; }
        public double Y { get => y; set => y = value; }
        public double Z { get => z; set => z = value; }
        public double W { get => w; set => w = value; }
    }

    public class DoubleThree
    {
        double x;
        double y;
        double z;

        public double X { get => x; set => x = value; }
        public double Y { get => y; set => y = value; }
        public double Z { get => z; set => z = value; }
    }

    public class DoubleTwo
    {
        double x;
        double y;

        public double X { get => x; set => x = value; }
        public double Y { get => y; set => y = value; }
    }

    /// <summary>
    /// None of the pair classes overrides Equals, so two pairs with equal key and value still
    /// compare unequal unless they are the same object.
    /// </summary>
    public class KeyValueRPC_IDString
    {
        RPC_ID key;
        string value;

        public RPC_ID Key { get => key; set => key = value; }
        /// <summary>
        /// As in CAD_Dropdown, this.value is needed to write the field rather than the setter's
        /// parameter.
        /// </summary>
        public string Value { get => value; set => this.value = value; }
    }

    public class KeyValueShared
    {
        string key;
        string value;

        public string Key { get => key; set => key = value; }
        public string Value { get => value; set => this.value = value; }
    }

    public class KeyValueSharedIntString
    {
        /// <summary>
        /// An int key defaults to 0, so an unassigned key cannot be told apart from a real key of
        /// 0.
        /// </summary>
        int key;
        string value;

        public int Key { get => key; set => key = value; }
        public string Value { get => value; set => this.value = value; }
    }

    public class KeyValueStringString
    {
        string key;
        string value;

        public string Key { get => key; set => key = value; }
        public string Value { get => value; set => this.value = value; }
    }
}
