/*
 * Holds one editable property for the plugin web view and converts it from and to the box-side
 * property types. From builds an instance from a CAD_BoxProperty and resets EditableReason to
 * empty and IsRequired to false. ToBoxCADProperty flattens the typed value into one string for the
 * outgoing BoxCADProperty. CopySharedValues moves the editability and requirement settings between
 * two instances and leaves the name and values alone. The remaining members are plain accessors
 * over private fields.
 */
using Calbedex.Plugins.Core.RPC;
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Shared.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    public class PluginWeb_Property
    {
        private string _PropertyName;
        private bool _IsRequired;
        private bool _IsEditable;
        private bool _DoubleClickToEdit;
        private LongKey _PropertyDefinitionMasterID;
        private PropertyTypeEnum _PropertyType;
        private string _TextValue;
        private DateTime? _DateTimeValue;
        private CAD_Dropdown _DropdownValue;
        private List<AssetTypeEnum> _RequiredForAssetTypes;
        private string _EditableReason;
        private string _AdditionalText;
        /// <summary>
        /// Unlike the other members this is a public field, and none of the methods here read or
        /// set it.
        /// </summary>
        public bool IsFontSubtle;
        /// <summary>
        /// Copies the name, editability, definition key, type, the three value slots and the asset
        /// types. DoubleClickToEdit and AdditionalText keep their defaults of false and null.
        /// IsRequired is forced to false whatever the source holds, and the RequiredForAssetTypes
        /// list is shared with the source rather than copied.
        /// </summary>
        public static PluginWeb_Property From(CAD_BoxProperty boxProperty)
        {
            var prop = new PluginWeb_Property();
            prop.PropertyName = boxProperty.PropertyName;
            prop.IsEditable = boxProperty.IsEditable;
            prop.PropertyDefinitionMasterID = boxProperty.PropertyDefinitionMasterID;
            prop.PropertyType = boxProperty.PropertyType;
            prop.TextValue = boxProperty.TextValue;
            prop.DateTimeValue = boxProperty.DateTimeValue;
            prop.DropdownValue = boxProperty.DropdownValue;
            prop.RequiredForAssetTypes = boxProperty.RequiredForAssetTypes;
            prop.EditableReason = string.Empty;
            prop.IsRequired = false;
            return prop;
        }

        /// <summary>
        /// Starts from TextValue, which is what Text and any unrecognized type send; Date and Enum
        /// replace it. For example, a Date property whose DateTime has Ticks of 5 sends "5", and
        /// one with no date sends an empty string.
        /// </summary>
        public static BoxCADProperty ToBoxCADProperty(PluginWeb_Property pluginProperty)
        {
            var valueToBeUpdated = pluginProperty.TextValue;
            switch (pluginProperty.PropertyType)
            {
                case PropertyTypeEnum.Date:
                    valueToBeUpdated = pluginProperty.DateTimeValue != null
                        ? pluginProperty.DateTimeValue.Value.Ticks.ToString()
                        : string.Empty;
                    break;
                // Sends the selected entry's display value, or empty text when no entry is
                // selected.
                case PropertyTypeEnum.Enum:
                    valueToBeUpdated = pluginProperty.DropdownValue.SelectedEntry?.DisplayValue ?? string.Empty;
                    break;
                default:
                    // Text also falls through to this branch, so only types other than Text, Date
                    // and Enum are logged, and their text value is still sent.
                    if (pluginProperty.PropertyType != PropertyTypeEnum.Text)
                    {
                        Logger.Error(
                            $"Unrecognized property datatatype '{pluginProperty.PropertyType}'.", null);
                    }
                    break;
            }

            // DropdownValues lists every entry's display value, or is an empty list when
            // DropdownValue is null. The raw date goes out alongside the converted string.
            return new BoxCADProperty
            {
                PropertyDefinitionMasterID = pluginProperty.PropertyDefinitionMasterID,
                PropertyName = pluginProperty.PropertyName,
                PropertyType = pluginProperty.PropertyType,
                DropdownValues = pluginProperty.DropdownValue?.Entries.Select(a => a.DisplayValue).ToList() ??
                                 new List<string>(),
                DummyDateTime = pluginProperty.DateTimeValue,
                DummyString = valueToBeUpdated
            };
        }

        
        /// <summary>
        /// Does not copy PropertyName, the three value slots, AdditionalText or IsFontSubtle, so
        /// the target keeps its own name and values. The asset-type list is assigned by reference,
        /// so afterwards both instances share it.
        /// </summary>
        public static void CopySharedValues(PluginWeb_Property from, PluginWeb_Property to)
        {
            to.EditableReason = from.EditableReason;
            to.IsEditable = from.IsEditable;
            to.DoubleClickToEdit = from.DoubleClickToEdit;
            to.PropertyDefinitionMasterID = from.PropertyDefinitionMasterID;
            to.PropertyType = from.PropertyType;
            to.RequiredForAssetTypes = from.RequiredForAssetTypes;
            to.IsRequired = from.IsRequired;
        }


        public string PropertyName {
            get
            {
                return _PropertyName;
            }
            set
            {
                _PropertyName = value;
            }
        }
        public bool IsRequired {
            get
            {
                return _IsRequired;
            }
            set
            {
                _IsRequired = value;
            }
        }

        public bool IsEditable {
            get
            {
                return this._IsEditable;
            }
            set
            {
                _IsEditable = value;
            }
        }

        public bool DoubleClickToEdit {
            get
            {
                return _DoubleClickToEdit;
            }
            set
            {
                _DoubleClickToEdit = value;
            }
        }

        public LongKey PropertyDefinitionMasterID
        {
            get
            {
                return _PropertyDefinitionMasterID;
            }
            set
            {
                _PropertyDefinitionMasterID = value;
            }
        }

        public PropertyTypeEnum PropertyType
        {
            get
            {
                return _PropertyType;
            }
            set
            {
                _PropertyType = value;
            }
        }

        public string TextValue
        {
            get
            {
                return _TextValue;
            }
            set
            {
                _TextValue = value;
            }
        }


        public DateTime? DateTimeValue
        {
            get
            {
                return _DateTimeValue;
            }
            set
            {
                _DateTimeValue = value;
            }
        }


        public CAD_Dropdown DropdownValue
        {
            get
            {
                return _DropdownValue;
            }
            set
            {
                _DropdownValue = value;
            }
        }

        public List<AssetTypeEnum> RequiredForAssetTypes
        {
            get
            {
                return _RequiredForAssetTypes;
            }
            set
            {
                _RequiredForAssetTypes = value;
            }
        }

        public string EditableReason
        {
            get
            {
                return _EditableReason;
            }
            set
            {
                _EditableReason = value;
            }
        }

        public string AdditionalText
        {
            get
            {
                return _AdditionalText;
            }
            set
            {
                _AdditionalText = value;
            }
        }

        /// <summary>
        /// Returns the same key as PropertyDefinitionMasterID.
        /// </summary>
        public LongKey GetProperty()
        {
            return PropertyDefinitionMasterID;
        }

    }
}
