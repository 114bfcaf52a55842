/*
 * Plain data holders for the RPC layer: each type keeps private fields behind get/set properties
 * and has no logic, validation or defaults beyond the language's own. CAD_BoxUploadData groups
 * column, property and file lists. Each CAD_BoxFile carries its own CAD_BoxProperty list plus
 * status and dropdown data. The remaining types are small numeric tuples and key/value pairs. No
 * type creates its lists, so every list property reads null until it is assigned.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows;
using Calbedex.Plugins.Core.RPC.Models;

namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_BoxFile
    {
        private string name;
        private string existingBoxName;
        private string externalID;
        /// <summary>
        /// These IDs are nullable, so null can stand for "not supplied" apart from every real
        /// Jotun2 value.
        /// </summary>
        private Jotun2? masterID;
        private Jotun2? areaFileID;
        private Jotun2? folderID;
        private string version;
        private bool modelFile;
        private string assetTypeName;
        private List<CAD_BoxProperty> properties;
        private bool statusCodeRequired;
        private List<KeyValueRPC_IDString> selectableStatusKeyValues;
        private Jotun2? selectedStatusID;
        private string path;
        private CAD_Dropdown assetTypeDropdown;
        private CAD_Dropdown statusDropdown;

        public string Name { get => name; set => name = value; }
        /// <summary>
        /// IsRequired = false, here and on the other marked members, lets a serializer that honours
        /// DataMember accept input that omits them.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string ExistingBoxName { get => existingBoxName; set => existingBoxName = value; }
        public string ExternalID { get => externalID; set => externalID = value; }
        public Jotun2? MasterID { get => masterID; set => masterID = value; }
        [DataMember(IsRequired = false)]
        public Jotun2? AreaFileID { get => areaFileID; set => areaFileID = value; }
        public Jotun2? FolderID { get => folderID; set => folderID = value; }
        public string Version { get => version; set => version = value; }
        public bool ModelFile { get => modelFile; set => modelFile = value; }
        public string AssetTypeName { get => assetTypeName; set => assetTypeName = value; }
        public List<CAD_BoxProperty> Properties { get => properties; set => properties = value; }
        [DataMember(IsRequired = false)]
        public bool StatusCodeRequired { get => statusCodeRequired; set => statusCodeRequired = value; }
        /// <summary>
        /// Status options as Jotun2/string pairs; nothing here checks that SelectedStatusID matches
        /// one of their keys.
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<KeyValueRPC_IDString> SelectableStatusKeyValues { get => selectableStatusKeyValues; set => selectableStatusKeyValues = value; }
        [DataMember(IsRequired = false)]
        public Jotun2? SelectedStatusID { get => selectedStatusID; set => selectedStatusID = value; }
        public string Path { get => path; set => path = value; }
        public CAD_Dropdown AssetTypeDropdown { get => assetTypeDropdown; set => assetTypeDropdown = value; }
        public CAD_Dropdown StatusDropdown { get => statusDropdown; set => statusDropdown = value; }
    }

    public class CAD_BoxProperty
    {
        private string propertyName;
        private bool isEditable;
        private bool isEdited;
        private Jotun2 propertyDefinitionMasterID;
        private PropertyTypeEnum propertyType;
        /// <summary>
        /// Text, date and dropdown value slots sit side by side, and nothing here ties them to
        /// PropertyType, so callers choose which slot to read and which to ignore.
        /// </summary>
        private string textValue;
        private DateTime? dateTimeValue;
        private CAD_Dropdown dropdownValue;
        /// <summary>
        /// These are AssetTypeEnum values, not the AssetTypeName string used on CAD_BoxFile, so
        /// comparing the two needs a conversion between string and enum.
        /// </summary>
        private List<AssetTypeEnum> requiredForAssetTypes;

        public string PropertyName { get => propertyName; set => propertyName = value; }
        public bool IsEditable { get => isEditable; set => isEditable = value; }
        public bool IsEdited { get => isEdited; set => isEdited = value; }
        public Jotun2 PropertyDefinitionMasterID { get => propertyDefinitionMasterID; set => propertyDefinitionMasterID = value; }
        public PropertyTypeEnum PropertyType { get => propertyType; set => propertyType = value; }
        public string TextValue { get => textValue; set => textValue = value; }
        public DateTime? DateTimeValue { get => dateTimeValue; set => dateTimeValue = value; }
        public CAD_Dropdown DropdownValue { get => dropdownValue; set => dropdownValue = value; }
        public List<AssetTypeEnum> RequiredForAssetTypes { get => requiredForAssetTypes; set => requiredForAssetTypes = value; }
    }

    /// <summary>
    /// This Properties list is separate from the Properties list inside each entry of
    /// ExistingFiles; changing one does not change the other.
    /// </summary>
    public class CAD_BoxUploadData
    {
        private List<BoxCADColumn> columns;
        private List<CAD_BoxProperty> properties;
        private List<CAD_BoxFile> existingFiles;

        public List<BoxCADColumn> Columns { get => columns; set => columns = value; }
        public List<CAD_BoxProperty> Properties { get => properties ; set => properties  = value; }
        public List<CAD_BoxFile> ExistingFiles { get => existingFiles; set => existingFiles = value; }
    }

    public class CAD_DropdownEntry
    {
        private string key;
        private string displayValue;
        private string details;
        private string id;

        public string Key { get => key; set => key = value; }
        public string DisplayValue { get => displayValue; set => displayValue = value; }
        public string Details { get => details; set => details = value; }
        public string Id { get => id; set => id = value; }
    }

    /// <summary>
    /// Four independent double components, each starting at 0, with no normalization or range
    /// check; DoubleThree and DoubleTwo repeat this shape with fewer components.
    /// </summary>
    public class DoubleFour
    {
        private double x;
        private double y;
        private double z;
        private double w;

        public double X { get => x; set => x = value; }
        public double Y { get => y; set => y = value; }
        public double Z { get => z; set => z = value; }
        public double W { get => w; set => w = value; }
    }

    public class DoubleThree
    {
        private double x;
        private double y;
        private double z;

        public double X { get => x; set => x = value; }
        public double Y { get => y; set => y = value; }
        public double Z { get => z; set => z = value; }
    }    

    public class DoubleTwo
    {
        private double x;
        private double y;

        public double X { get => x; set => x = value; }
        public double Y { get => y; set => y = value; }
    }

    public class KeyValueRPC_IDString
    {
        /// <summary>
        /// Unlike the IDs on CAD_BoxFile, this key is declared without "?".
        /// </summary>
        private Jotun2 key;
        private string value;

        public Jotun2 Key { get => key; set => key = value; }
        /// <summary>
        /// In the setter, the parameter named value hides the field, so this.value is required;
        /// without it the assignment would write the parameter to itself and leave the field
        /// unchanged.
        /// </summary>
        public string Value { get => value; set => this.value = value; }
    }

    /// <summary>
    /// Same string/string shape as KeyValueStringString, but a distinct type, so one cannot be
    /// passed where the other is expected.
    /// </summary>
    public class KeyValueShared
    {
        private string key;
        private string value;

        public string Key { get => key; set => key = value; }
        public string Value { get => value; set => this.value = value; }
    }

    /// <summary>
    /// An unset integer key reads as 0, so it cannot be told apart from a real key of 0.
    /// </summary>
    public class KeyValueSharedIntString
    {
        private int key;
        private string value;

        public int Key { get => key; set => key = value; }
        public string Value { get => value; set => this.value = value; }
    }

    public class KeyValueStringString
    {
        private string key;
        private string value;

        public string Key { get => key; set => key = value; }
        public string Value { get => value; set => this.value = value; }
    }
}
