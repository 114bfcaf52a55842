/*
 * Holds one property's definition metadata (name, type, editability, master id) together with its
 * current text, date or dropdown value. From builds an instance from a definition and a value
 * record, and either may be null. ToBoxCADProperty turns an instance into a BoxCadProperty.
 * CopySharedValues moves the definition-level settings between two instances. ClearValue wipes
 * only the value side and keeps the dropdown choices.
 */
using Calbedex.Plugins.Core.Client.Build.Models;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    public class PluginWeb_Property
    {
        private string _propertyName;
        private bool _isRequired;
        private bool _isEditable;
        private bool _doubleClickToEdit;
        private BuildingModelId _propertyDefinitionMasterId;
        private PropertyDataType _propertyType;
        private string _textValue;
        private DateTime? _dateTimeValue;
        private BoxPropertyDropdown _dropdownValue;
        private List<DrawingKind> _requiredForAssetTypes;
        private string _editableReason;
        private string _additionalText;

        /// <summary>
        /// Public field that From, CopySharedValues and ClearValue never touch, so it keeps
        /// whatever a caller sets.
        /// </summary>
        public bool IsFontSubtle;

        public static PluginWeb_Property From(IUserContext propertyDefinition, IDrawingRecord propertyValue)
        {
            // A null definition still yields an object: IsEditable is true because null != false,
            // the id is the default BuildingModelId and the type is Text. IsEditable is false only
            // when IsAdmin() returns false. EditableReason and IsRequired are always reset, and
            // DoubleClickToEdit and AdditionalText stay at their defaults.
            return new PluginWeb_Property
            {
                PropertyName = propertyDefinition?.GetName(),
                IsEditable = propertyDefinition?.IsAdmin() != false,
                PropertyDefinitionMasterID = propertyDefinition?.GetProjectId() ?? default(BuildingModelId),
                PropertyType = propertyDefinition?.GetRole() ?? PropertyDataType.Text,
                TextValue = propertyValue?.GetTitle(),
                DateTimeValue = propertyValue?.GetUpdatedAt(),
                DropdownValue = CreateBoxPropertyDropdown(propertyDefinition, propertyValue),
                RequiredForAssetTypes = propertyDefinition?.GetProjects(),
                EditableReason = string.Empty,
                IsRequired = false
            };
        }

        private static BoxPropertyDropdown CreateBoxPropertyDropdown(IUserContext propertyDefinition, IDrawingRecord propertyValue)
        {
            // Entries is null when the definition or its settings are null; otherwise each
            // settings pair supplies both Key and Id from its key and DisplayValue from its value.
            var boxPropertyDropdown = propertyDefinition?.GetSettings()?.Select(e => new BoxPropertyDropdownEntry
            {
                Key = e.Key,
                DisplayValue = e.Value,
                Id = e.Key
            }).ToList();

            var ret = new BoxPropertyDropdown
            {
                Entries = boxPropertyDropdown
            };
            // Selects the first entry whose Key equals the record's key value, or null when there
            // is no record, no entries or no match.
            ret.SelectedEntry = propertyValue != null ? ret.Entries?.FirstOrDefault(e => e?.Key == propertyValue.GetKeyValue()?.Key) : null;
            // SelectedKey mirrors the chosen entry so both stay consistent.
            ret.SelectedKey = ret.SelectedEntry?.Key;

            return ret;
        }

        /// <summary>
        /// pluginProperty is dereferenced directly and must not be null.
        /// </summary>
        public static BoxCadProperty ToBoxCADProperty(PluginWeb_Property pluginProperty)
        {
            var boxPropertyValue = new BoxCadProperty();
            boxPropertyValue.SetPropertyDefinitionMasterId(pluginProperty.PropertyDefinitionMasterID);
            boxPropertyValue.SetName(pluginProperty.PropertyName);
            boxPropertyValue.SetPropertyType(pluginProperty.PropertyType);
            // Only display strings are kept as entries, and a missing dropdown or entry list
            // becomes an empty list. The full dropdown is still passed separately below.
            boxPropertyValue.SetEntries(pluginProperty.DropdownValue
                ?.Entries?.Select(e => e.DisplayValue).ToList() ?? new List<string>());
            boxPropertyValue.SetDateTimeValue(pluginProperty.DateTimeValue);
            boxPropertyValue.SetDropdownValue(pluginProperty.DropdownValue);
            boxPropertyValue.SetTextValue(pluginProperty.TextValue);

            return boxPropertyValue;
        }

        /// <summary>
        /// Copies the definition-level settings only; name, values and AdditionalText stay as they
        /// are on the target. RequiredForAssetTypes becomes the same list reference, so later
        /// changes to it show on both instances. Neither argument may be null.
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

        /// <summary>
        /// Entries are kept so the same choices remain available, and only the selection is reset.
        /// </summary>
        public void ClearValue()
        {
            TextValue = null;
            DateTimeValue = null;
            if (DropdownValue != null)
            {
                DropdownValue.SelectedEntry = null;
                DropdownValue.SelectedKey = null;
            }
        }

        public string PropertyName { get => _propertyName; set => _propertyName = value; }
        public bool IsRequired { get => _isRequired; set => _isRequired = value; }
        public bool IsEditable { get => _isEditable; set => _isEditable = value; }
        public bool DoubleClickToEdit { get => _doubleClickToEdit; set => _doubleClickToEdit = value; }
        public BuildingModelId PropertyDefinitionMasterID { get => _propertyDefinitionMasterId; set => _propertyDefinitionMasterId = value; }
        public PropertyDataType PropertyType { get => _propertyType; set => _propertyType = value; }
        public string TextValue { get => _textValue; set => _textValue = value; }
        public DateTime? DateTimeValue { get => _dateTimeValue; set => _dateTimeValue = value; }
        public BoxPropertyDropdown DropdownValue { get => _dropdownValue; set => _dropdownValue = value; }
        public List<DrawingKind> RequiredForAssetTypes { get => _requiredForAssetTypes; set => _requiredForAssetTypes = value; }
        public string EditableReason { get => _editableReason; set => _editableReason = value; }

        public string AdditionalText { get => _additionalText; set => _additionalText = value; }

        /// <summary>
        /// Returns the same id as PropertyDefinitionMasterID.
        /// </summary>
        public BuildingModelId GetProperty()
        {
            return PropertyDefinitionMasterID;
        }
    }
}
