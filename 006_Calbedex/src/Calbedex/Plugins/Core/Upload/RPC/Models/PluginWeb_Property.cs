/*
 * Models one property as a definition plus a value, and converts it to a BoxCadProperty. From
 * reads the schema fields from the definition and the value fields from the audited item, and it
 * accepts null for either argument. CreateBoxPropertyDropdown lists the definition's options and
 * marks the one whose key matches the value's metadata key. ToBoxCADProperty writes these fields
 * into a new BoxCadProperty. CopySharedValues moves schema and UI flags but no values between
 * instances, and ClearValue empties only the values, keeping the schema.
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
        // Basic properties
        private string _PropertyName;
        private bool _IsRequired;
        private bool _IsEditable;
        private bool _DoubleClickToEdit;
        public bool IsFontSubtle = false;
        
        // Fields for BoxCAD integration
        private EntityId _PropertyDefinitionMasterID;
        private PropertyDataType _PropertyType;
        private string _TextValue;
        private DateTime? _DateTimeValue;
        private BoxPropertyDropdown _DropdownValue;
        private List<AssetType> _RequiredForAssetTypes;
        
        // Additional fields for UI logic
        private string _EditableReason;
        private string _AdditionalText;
        
        public static PluginWeb_Property From(PropertyDefinition propertyDefinition,
            IAuditedItem propertyValue)
        {
            var pluginWeb_Property = new PluginWeb_Property();
            pluginWeb_Property.PropertyName = propertyDefinition?.GetName();
            // When the definition is null, IsEditable falls back to true, and PropertyName and
            // RequiredForAssetTypes stay null.
            pluginWeb_Property.IsEditable = propertyDefinition?.GetIsEditable() ?? true;
            
            // A null definition gives the default EntityId and the TEXT type, so a model is still
            // produced for a missing definition.
            pluginWeb_Property.PropertyDefinitionMasterID = propertyDefinition?.GetId() ?? default;
            pluginWeb_Property.PropertyType = propertyDefinition?.GetPropertyType() ?? PropertyDataType.TEXT;
            // The text comes from the value's title and the date from its last update time; both
            // are null when propertyValue is null.
            pluginWeb_Property.TextValue = propertyValue?.GetTitle();
            pluginWeb_Property.DateTimeValue = propertyValue?.GetUpdatedAt();
            pluginWeb_Property.DropdownValue = CreateBoxPropertyDropdown(propertyDefinition, propertyValue);
            pluginWeb_Property.RequiredForAssetTypes = propertyDefinition?.GetRequiredForAssetTypes();
            // These are reset whatever the definition says. DoubleClickToEdit, IsFontSubtle and
            // AdditionalText keep their defaults: false, false and null.
            pluginWeb_Property.EditableReason = string.Empty;
            pluginWeb_Property.IsRequired = false;

            return pluginWeb_Property;
        }

        /// <summary>
        /// Always returns a dropdown object, even when both arguments are null; only its Entries
        /// and selection may be null.
        /// </summary>
        private static BoxPropertyDropdown CreateBoxPropertyDropdown(PropertyDefinition propertyDefinition, IAuditedItem propertyValue)
        {
            // Each option's key becomes both Key and Id, and its value becomes DisplayValue. For
            // example, the option ("A", "Alpha") gives Key "A", Id "A" and DisplayValue "Alpha".
            var dropdown = new BoxPropertyDropdown
            {
                Entries = propertyDefinition?.GetDropdownOptions()?.Select(x => new BoxPropertyDropdownEntry
                {
                    Key = x.Key, DisplayValue = x.Value, Id = x.Key
                }).ToList()
            };

            // Picks the first entry whose Key equals the value's metadata key. The selection is
            // null when there is no value, no entries or no match. A null metadata key compares as
            // null, so it can match an entry whose Key is null.
            dropdown.SelectedEntry = propertyValue == null
                ? null
                : dropdown.Entries?.FirstOrDefault(e => e?.Key == propertyValue.GetMetadata()?.Key);
            // SelectedKey is taken from SelectedEntry, so the two are set or null together.
            dropdown.SelectedKey = dropdown.SelectedEntry?.Key;

            return dropdown;
        }
        
        /// <summary>
        /// Converts a PluginWeb_Property to a BoxCAD property object.
        /// </summary>
        /// <returns>A BoxCadProperty object ready to be stored in a BoxCAD asset</returns>
        public static BoxCadProperty ToBoxCADProperty(PluginWeb_Property pluginProperty)
        {
            // pluginProperty is dereferenced directly, so it must not be null.
            // RequiredForAssetTypes, IsRequired, EditableReason and the UI flags are not carried
            // over.
            var boxProperty = new BoxCadProperty();
            boxProperty.SetPropertyDefinitionMasterId(pluginProperty.PropertyDefinitionMasterID);
            boxProperty.SetName(pluginProperty.PropertyName);
            boxProperty.SetPropertyType(pluginProperty.PropertyType);
            // Only the display texts of the entries are sent. An empty list replaces a missing
            // dropdown or missing entries.
            boxProperty.SetDropdownValuesForBox(pluginProperty.DropdownValue?.Entries?.Select(x => x.DisplayValue).ToList() ?? new List<string>());
            boxProperty.SetDateValue(pluginProperty.DateTimeValue);
            boxProperty.SetDropdownKey(pluginProperty.DropdownValue);
            boxProperty.SetTextValue(pluginProperty.TextValue);

            return boxProperty;
        }
        
        /// <summary>
        /// Copies shared values between PluginWeb_Property instances.
        /// </summary>
        public static void CopySharedValues(PluginWeb_Property from, PluginWeb_Property to)
        {
            // Only schema and UI state is copied. TextValue, DateTimeValue, DropdownValue,
            // PropertyName, AdditionalText and IsFontSubtle on the target keep their own values.
            to.EditableReason = from.EditableReason;
            to.IsEditable = from.IsEditable;
            to.DoubleClickToEdit = from.DoubleClickToEdit;
            
            // Copy fields for BoxCAD integration
            to.PropertyDefinitionMasterID = from.PropertyDefinitionMasterID;
            to.PropertyType = from.PropertyType;
            // The list reference is assigned, so both instances then refer to the same list
            // object.
            to.RequiredForAssetTypes = from.RequiredForAssetTypes;
            
            // Copy UI-specific fields
            to.IsRequired = from.IsRequired;
        }

        // Basic properties
        public string PropertyName
        {
            get => _PropertyName;
            set => _PropertyName = value;
        }

        public bool IsRequired
        {
            get => _IsRequired;
            set => _IsRequired = value;
        }

        public bool IsEditable
        {
            get => _IsEditable;
            set => _IsEditable = value;
        }

        public bool DoubleClickToEdit
        {
            get => _DoubleClickToEdit;
            set => _DoubleClickToEdit = value;
        }
        
        // BoxCAD integration properties

        public EntityId PropertyDefinitionMasterID
        {
            get => _PropertyDefinitionMasterID;
            set => _PropertyDefinitionMasterID = value;
        }

        public PropertyDataType PropertyType
        {
            get => _PropertyType;
            set => _PropertyType = value;
        }

        public string TextValue
        {
            get => _TextValue;
            set => _TextValue = value;
        }

        public DateTime? DateTimeValue
        {
            get => _DateTimeValue;
            set => _DateTimeValue = value;
        }

        public BoxPropertyDropdown DropdownValue
        {
            get => _DropdownValue;
            set => _DropdownValue = value;
        }

        public List<AssetType> RequiredForAssetTypes
        {
            get => _RequiredForAssetTypes;
            set => _RequiredForAssetTypes = value;
        }

        public string EditableReason
        {
            get => _EditableReason;
            set => _EditableReason = value;
        }

        public string AdditionalText
        {
            get => _AdditionalText;
            set => _AdditionalText = value;
        }

        /// <summary>
        /// Returns the definition's id, not the property's value.
        /// </summary>
        public EntityId GetProperty()
        {
            return PropertyDefinitionMasterID;
        }

        /// <summary>
        /// Clears the property value while preserving the schema definition.
        /// </summary>
        public void ClearValue()
        {
            // Entries, the definition id and the type stay intact, so the property can be filled
            // again. A null DropdownValue is left null.
            TextValue = null;
            DateTimeValue = null;
            if (DropdownValue != null)
            {
                DropdownValue.SelectedEntry = null;
                DropdownValue.SelectedKey = null;
            }
        }
    }
}
