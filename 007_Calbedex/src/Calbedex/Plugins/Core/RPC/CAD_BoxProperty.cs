/*
 * Describes one property of a file. It holds a name, editable and edited flags, the master ID of
 * its definition and a PropertyTypeEnum. The value goes in one of three slots: text, nullable
 * date-time or dropdown. Nothing here ties the filled slot to PropertyType, so readers must pick
 * the slot themselves.
 */
using System;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_BoxProperty
    {
        private string propertyName;
        private bool isEditable;
        private bool isEdited;
        private long propertyDefinitionMasterID;
        private PropertyTypeEnum propertyType;
        private string textValue;
        /// <summary>
        /// Nullable, so "no date" is null rather than DateTime.MinValue.
        /// </summary>
        private DateTime? dateTimeValue;
        private CAD_Dropdown dropdownValue;
        /// <summary>
        /// Null until assigned, which is distinct from an empty list.
        /// </summary>
        private List<AssetTypeEnum> requiredForAssetTypes;

        public string PropertyName { get => propertyName; set => propertyName = value; }
        public bool IsEditable { get => isEditable; set => isEditable = value; }
        public bool IsEdited { get => isEdited; set => isEdited = value; }
        public long PropertyDefinitionMasterID { get => propertyDefinitionMasterID; set => propertyDefinitionMasterID = value; }
        public PropertyTypeEnum PropertyType { get => propertyType; set => propertyType = value; }
        public string TextValue { get => textValue; set => textValue = value; }
        public DateTime? DateTimeValue { get => dateTimeValue; set => dateTimeValue = value; }
        public CAD_Dropdown DropdownValue { get => dropdownValue; set => dropdownValue = value; }
        public List<AssetTypeEnum> RequiredForAssetTypes { get => requiredForAssetTypes; set => requiredForAssetTypes = value; }
    }
}
