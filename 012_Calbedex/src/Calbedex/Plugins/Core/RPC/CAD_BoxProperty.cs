/*
 * Describes one property of a box: its name, editability flags, definition ID, declared type and
 * three separate value slots for text, date-time and dropdown values. All members are plain
 * get/set wrappers. Nothing ties PropertyType to which value slot is filled, so a reader must
 * choose the slot itself and may find several slots set or none.
 */
using Calbedex.Plugins.Core.RPC.Models;
using System;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_BoxProperty
    {
        private string _propertyName;
        private bool _isEditable;
        private bool _isEdited;
        private EntityId _propertyDefinitionMasterId;
        private PropertyTypeEnum _propertyType;
        private string _textValue;
        private DateTime? _dateTimeValue;
        private CAD_Dropdown _dropdownValue;
        private List<AssetTypeEnum> _requiredForAssetTypes;

        public string PropertyName
        {
            get
            {
                return _propertyName;
            }

            set
            {
                _propertyName = value;
            }
        }

        public bool IsEditable
        {
            get
            {
                return _isEditable;
            }

            set
            {
                _isEditable = value;
            }
        }

        /// <summary>
        /// IsEdited is set independently of IsEditable; the setter accepts true even when
        /// IsEditable is false.
        /// </summary>
        public bool IsEdited
        {
            get
            {
                return _isEdited;
            }

            set
            {
                _isEdited = value;
            }
        }

        /// <summary>
        /// Unlike the IDs on CAD_BoxFile this is not nullable, so until assigned it holds the
        /// default value of EntityId.
        /// </summary>
        public EntityId PropertyDefinitionMasterID
        {
            get
            {
                return _propertyDefinitionMasterId;
            }

            set
            {
                _propertyDefinitionMasterId = value;
            }
        }

        /// <summary>
        /// Until assigned this holds the enum's zero value, which may not match any named member.
        /// </summary>
        public PropertyTypeEnum PropertyType
        {
            get
            {
                return _propertyType;
            }

            set
            {
                _propertyType = value;
            }
        }

        public string TextValue
        {
            get
            {
                return _textValue;
            }

            set
            {
                _textValue = value;
            }
        }

        public DateTime? DateTimeValue
        {
            get
            {
                return _dateTimeValue;
            }

            set
            {
                _dateTimeValue = value;
            }
        }

        public CAD_Dropdown DropdownValue
        {
            get
            {
                return _dropdownValue;
            }

            set
            {
                _dropdownValue = value;
            }
        }

        /// <summary>
        /// This is null until assigned, so readers that iterate it must check for null first.
        /// </summary>
        public List<AssetTypeEnum> RequiredForAssetTypes
        {
            get
            {
                return _requiredForAssetTypes;
            }

            set
            {
                _requiredForAssetTypes = value;
            }
        }
    }
}
