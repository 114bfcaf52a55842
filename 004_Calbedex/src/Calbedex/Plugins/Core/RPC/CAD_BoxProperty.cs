using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// CAD Box Property class representing a CAD property for files and assets in Calbedex
    /// </summary>
    public class CAD_BoxProperty
    {
        /// <summary>
        /// Fields of a new property start null, false or default until set.
        /// </summary>
        private string propertyName;
        private bool isEditable;
        private bool isEdited;
        /// <summary>
        /// Unlike the other identifiers, this one is not nullable and has no empty state.
        /// </summary>
        private bln propertyDefinitionMasterId;
        private PropertyTypeEnum propertyType;
        private string textValue;
        private DateTime? dateTimeValue;
        private CAD_Dropdown dropdownValue;
        private List<AssetTypeEnum> requiredForAssetTypes;

        /// <summary>
        /// The name of the property
        /// </summary>
        public string PropertyName
        {
            get
            {
                return propertyName;
            }

            set
            {
                propertyName = value;
            }
        }

        /// <summary>
        /// Specifies whether this property can be edited by the user
        /// </summary>
        public bool IsEditable
        {
            get
            {
                return isEditable;
            }

            set
            {
                isEditable = value;
            }
        }

        /// <summary>
        /// Indicates/allows the user to see whether a property has been edited by the user or not to help identify significant data
        /// </summary>
        public bool IsEdited
        {
            get
            {
                return isEdited;
            }

            set
            {
                isEdited = value;
            }
        }

        /// <summary>
        /// The property definition ID in the Calbedex project
        /// </summary>
        public bln PropertyDefinitionMasterID
        {
            get
            {
                return propertyDefinitionMasterId;
            }

            set
            {
                propertyDefinitionMasterId = value;
            }
        }

        /// <summary>
        /// The property type (text, dropdown, date)
        /// </summary>
        public PropertyTypeEnum PropertyType
        {
            get
            {
                return propertyType;
            }

            set
            {
                propertyType = value;
            }
        }

        /// <summary>
        /// The text value of the property
        /// </summary>
        public string TextValue
        {
            get
            {
                return textValue;
            }

            set
            {
                textValue = value;
            }
        }
        /// <summary>
        /// The DateTime value of the property, if it is a date time property
        /// </summary>
        public DateTime? DateTimeValue
        {
            get
            {
                return dateTimeValue;
            }

            set
            {
                dateTimeValue = value;
            }
        }

        /// <summary>
        /// Dropdown value object reference allows access to both the dropdown's entries and the selected key
        /// </summary>
        public CAD_Dropdown DropdownValue
        {
            get
            {
                return dropdownValue;
            }

            set
            {
                dropdownValue = value;
            }
        }

        /// <summary>
        /// List of asset types that this property is required for
        /// </summary>
        public List<AssetTypeEnum> RequiredForAssetTypes
        {
            get
            {
                return requiredForAssetTypes;
            }

            set
            {
                requiredForAssetTypes = value;
            }
        }
    }
}
