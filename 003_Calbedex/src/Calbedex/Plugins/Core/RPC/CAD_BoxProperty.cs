/*
 * Holds one property row: its name, definition id, type, edit flags and the asset types that
 * require it. The value has three separate slots, for text, date and dropdown. Nothing here ties
 * the filled slot to PropertyType, so readers must choose the slot by type themselves.
 */
using System;
using System.Collections.Generic;
using SyreNo.BimEqAssetManager.BimIntegration.Types;

namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_BoxProperty
    {
        string propertyName;
        /// <summary>
        /// IsEditable and IsEdited are independent flags that both start false, and neither setter
        /// checks the other.
        /// </summary>
        bool isEditable;
        bool isEdited;
        EntityId propertyDefinitionMasterID;
        PropertyTypeEnum propertyType;
        string textValue;
        DateTime? dateTimeValue;
        CAD_Dropdown dropdownValue;
        List<AssetTypeEnum> requiredForAssetTypes;
        public string PropertyName { get => propertyName; set => propertyName = value; }
        public bool IsEditable { get => isEditable; set => isEditable = value; }
        public bool IsEdited { get => isEdited; set => isEdited = value; }
        public EntityId PropertyDefinitionMasterID { get => propertyDefinitionMasterID; set => propertyDefinitionMasterID = value; }
        public PropertyTypeEnum PropertyType { get => propertyType; set => propertyType = value; }
        public string TextValue { get => textValue; set => textValue = value; }
        public DateTime? DateTimeValue { get => dateTimeValue; set => dateTimeValue = value; }
        public CAD_Dropdown DropdownValue { get => dropdownValue; set => dropdownValue = value; }
        public List<AssetTypeEnum> RequiredForAssetTypes { get => requiredForAssetTypes; set => requiredForAssetTypes = value; }
    }
}
