/*
 * Models one property row passed over the plugin RPC layer. From builds a row from a definition
 * node and an optional value, and CreateBoxPropertyDropdown turns the definition's key/value pairs
 * into dropdown entries and selects the one whose key matches the value. ToBoxCADProperty maps a
 * row onto a BoxCadProperty. CopySharedValues moves definition metadata from one row to another,
 * and ClearValue resets entered values while the definition stays intact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    public class PluginWeb_Property
    {
        private string _propertyName;
        private bool _isRequired;
        private bool _isEditable;
        private bool _doubleClickToEdit;
        private RecordId _propertyDefinitionMasterID;
        private FieldType _propertyType;
        private string _textValue;
        private DateTime? _dateTimeValue;
        private BoxPropertyDropdown _dropdownValue;
        private List<AssetType> _requiredForAssetTypes;
        private string _editableReason;
        private string _additionalText;


        /// <summary>
        /// Either argument may be null. With no definition, the name is null, IsEditable is true,
        /// the ID is the default RecordId and the type is FieldType.List. With no value, the text
        /// and date stay null. DoubleClickToEdit, AdditionalText and IsFontSubtle keep their
        /// defaults, and IsRequired is always false here.
        /// </summary>
        public static PluginWeb_Property From(IFileNode propertyDefinition, IDisplayInfo propertyValue)
        {
            var p = new PluginWeb_Property
            {
                PropertyName = propertyDefinition?.GetName(),
                IsEditable = propertyDefinition?.IsSelected() ?? true,
                PropertyDefinitionMasterID = propertyDefinition?.GetUser() ?? default(RecordId),
                PropertyType = propertyDefinition?.GetPropertyType() ?? FieldType.List,
                TextValue = propertyValue?.GetDisplayName(),
                DateTimeValue = propertyValue?.GetLastSyncDate(),
                DropdownValue = CreateBoxPropertyDropdown(propertyDefinition, propertyValue),
                RequiredForAssetTypes = propertyDefinition?.GetFileTypes(),
                EditableReason = string.Empty,
                IsRequired = false,
            };
            return p;
        }

        /// <summary>
        /// Always returns a dropdown object, even when Entries is null because the definition or
        /// its properties are missing. Each pair's key becomes both Key and Id, and its value
        /// becomes DisplayValue. For example, pairs {A:"Alpha"} with a value keyed A select that
        /// entry and set SelectedKey to A. A key with no match leaves both selections null.
        /// </summary>
        private static BoxPropertyDropdown CreateBoxPropertyDropdown(IFileNode propertyDefinition, IDisplayInfo propertyValue)
        {
            var p = new BoxPropertyDropdown();
            p.Entries = propertyDefinition?.GetProperties()?.Select(e => new BoxPropertyDropdownEntry { Key = e.Key, DisplayValue = e.Value, Id = e.Key }).ToList();
            p.SelectedEntry = propertyValue == null ? null : p.Entries?.FirstOrDefault(e => (e?.Key) == propertyValue.GetKeyValue()?.Key);
            p.SelectedKey = p.SelectedEntry?.Key;
            return p;
        }

        /// <summary>
        /// pluginProperty must not be null. The list values passed on are the dropdown display
        /// strings, or an empty list when there is no dropdown or no entries, so the target never
        /// gets null there.
        /// </summary>
        public static BoxCadProperty ToBoxCADProperty(PluginWeb_Property pluginProperty)
        {
            var property = new BoxCadProperty();
            property.SetPropertyDefinitionMasterID(pluginProperty.PropertyDefinitionMasterID);
            property.SetPropertyName(pluginProperty.PropertyName);
            property.SetPropertyType(pluginProperty.PropertyType);
            property.SetPropertyListValues(pluginProperty.DropdownValue?.Entries?.Select(e => e.DisplayValue).ToList() ?? new List<string>());
            property.SetValueDate(pluginProperty.DateTimeValue);
            property.SetValueList(pluginProperty.DropdownValue);
            property.SetValueText(pluginProperty.TextValue);

            return property;
        }

        /// <summary>
        /// Copies only the definition-level settings. The target keeps its own name, text, date,
        /// dropdown, AdditionalText and IsFontSubtle. The asset type list is assigned by reference,
        /// so both rows then share one list.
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
        /// Removes the entered values but keeps the dropdown entries, so a cleared row still offers
        /// its choices.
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

        /// <summary>
        /// A plain public field, unlike the other members, which are backed by private fields.
        /// </summary>
        public bool IsFontSubtle;

        public bool IsRequired { get => _isRequired; set => _isRequired = value; }
        public bool IsEditable { get => _isEditable; set => _isEditable = value; }
        public bool DoubleClickToEdit { get => _doubleClickToEdit; set => _doubleClickToEdit = value; }
        public RecordId PropertyDefinitionMasterID { get => _propertyDefinitionMasterID; set => _propertyDefinitionMasterID = value; }
        public FieldType PropertyType { get => _propertyType; set => _propertyType = value; }

        public string TextValue { get => _textValue; set => _textValue = value; }

        public DateTime? DateTimeValue { get => _dateTimeValue; set => _dateTimeValue = value; }

        public BoxPropertyDropdown DropdownValue { get => _dropdownValue; set => _dropdownValue = value; }

        public List<AssetType> RequiredForAssetTypes { get => _requiredForAssetTypes; set => _requiredForAssetTypes = value; }

        public string EditableReason { get => _editableReason; set => _editableReason = value; }

        public string AdditionalText { get => _additionalText; set => _additionalText = value; }

        /// <summary>
        /// Returns the definition master ID, not a property value.
        /// </summary>
        public RecordId GetProperty()
        {
            return PropertyDefinitionMasterID;
        }
    }
}
