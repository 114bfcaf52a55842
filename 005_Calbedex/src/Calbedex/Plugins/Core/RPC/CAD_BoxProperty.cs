/*
 * Describes one property of a file: its name, definition id, type, edit flags, a value held in one
 * of three slots, and the asset types that require it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_BoxProperty
    {
        string propertyName;
        public string PropertyName { get => propertyName; set => propertyName = value; }
        bool isEditable;
        public bool IsEditable { get => isEditable; set => isEditable = value; }
        bool isEdited;
        public bool IsEdited { get => isEdited; set => isEdited = value; }
        int propertyDefinitionMasterID;
        public int PropertyDefinitionMasterID { get => propertyDefinitionMasterID; set => propertyDefinitionMasterID = value; }
        PropertyTypeEnum propertyType;
        public PropertyTypeEnum PropertyType { get => propertyType; set => propertyType = value; }
        /// <summary>
        /// Text, date and dropdown values sit in separate fields, and nothing here ties the slot in
        /// use to PropertyType.
        /// </summary>
        string textValue;
        public string TextValue { get => textValue; set => textValue = value; }
        DateTime? dateTimeValue;
        public DateTime? DateTimeValue { get => dateTimeValue; set => dateTimeValue = value; }
        CAD_Dropdown dropdownValue;
        public CAD_Dropdown DropdownValue
            { get => dropdownValue; set => dropdownValue = value; }
        /// <summary>
        /// The field is named requiredAssetTypes but its property is RequiredForAssetTypes, and
        /// serializers see the property name.
        /// </summary>
        List<AssetTypeEnum> requiredAssetTypes;
        public List<AssetTypeEnum> RequiredForAssetTypes { get => requiredAssetTypes; set => requiredAssetTypes = value; }
    }
}
