using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Client.Shared.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    /// <summary>
    /// Metadata about BoxCAD properties.
    /// </summary>
    public class PluginWeb_Property
    {
        #region Public Methods

        /// <summary>
        /// Builds a display property from a definition and a stored value, either of which may be
        /// null. With no definition the property is editable, the ID is default and the type falls
        /// back to the kind whose numeric value is 1.
        /// </summary>
        public static PluginWeb_Property From(PropertyDefinition propertyDefinition, IFileInfo propertyValue)
        {
            var pluginProperty = new PluginWeb_Property
            {
                PropertyName = propertyDefinition?.GetName(),
                IsEditable = propertyDefinition?.ReadFlag() ?? true,
                PropertyDefinitionMasterID = propertyDefinition?.GetSiteUserId() ?? default,
                PropertyType = (PropertyDataType)(propertyDefinition != null ? (int)propertyDefinition.ReadValueKind() : 1),
                TextValue = propertyValue?.GetFileName(),
                DateTimeValue = propertyValue?.GetModifiedDate(),
                DropdownValue = CreateBoxPropertyDropdown(propertyDefinition, propertyValue),
                RequiredForAssetTypes = propertyDefinition?.ReadItems(),
                EditableReason = string.Empty,
                IsRequired = false
            };

            return pluginProperty;
        }

        /// <summary>
        /// Entry Key and Id both take the pair key, so a selection can be matched by either. A
        /// definition without dropdown pairs yields a dropdown whose Entries is null, never a null
        /// dropdown.
        /// </summary>
        private static BoxPropertyDropdown CreateBoxPropertyDropdown(PropertyDefinition propertyDefinition, IFileInfo propertyValue)
        {
            var boxPropertyDropdown = new BoxPropertyDropdown()
            {
                Entries = propertyDefinition?.ReadDropdownPairs()
                ?.Select(e => new BoxPropertyDropdownEntry
                {
                    Key = e.Key,
                    DisplayValue = e.Value,
                    Id = e.Key,
                })
                .ToList(),
            };

            // Find the currently selected entry by matching the stored value (entry key) against the property value.
            boxPropertyDropdown.SelectedEntry = propertyValue == null
                ? null
                : boxPropertyDropdown.Entries?.FirstOrDefault(e => e?.Key == propertyValue.GetKeyValue()?.Key);

            // SelectedKey stays null when no entry key matches the stored key, even if the stored
            // value holds one.
            boxPropertyDropdown.SelectedKey = boxPropertyDropdown.SelectedEntry?.Key;

            return boxPropertyDropdown;
        }

        /// <summary>
        /// Throws on a null argument, since every line reads from pluginProperty.
        /// </summary>
        public static BoxPropertyValue ToBoxCADProperty(PluginWeb_Property pluginProperty)
        {
            _ = pluginProperty.TextValue;
            var boxProperty = new BoxPropertyValue();
            boxProperty.SetPropertyDefinitionMasterID(pluginProperty.PropertyDefinitionMasterID);
            boxProperty.SetPropertyName(pluginProperty.PropertyName);
            boxProperty.SetValueKind(pluginProperty.PropertyType);
            // Only display values go into the list; with no dropdown or no entries an empty list
            // is sent, never null.
            boxProperty.SetListValues(pluginProperty.DropdownValue?.Entries?.Select(e => e.DisplayValue).ToList() ?? []);
            boxProperty.SetDateValue(pluginProperty.DateTimeValue);
            boxProperty.SetDropdown(pluginProperty.DropdownValue);
            boxProperty.SetTextValue(pluginProperty.TextValue);
            return boxProperty;
        }

        /// <summary>
        /// Used by viewmodels while preserving type-specific values from each respective instance.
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
        /// Clears the value of the property.
        /// </summary>
        public void ClearValue()
        {
            TextValue = null;
            DateTimeValue = null;

            // A null dropdown is skipped, since there is no selection to clear.
            if(DropdownValue != null)
            {
                DropdownValue.SelectedEntry = null;
                DropdownValue.SelectedKey = null;
            }
        }

        /// <summary>
        /// The name of the property.
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// Determines if the property is required.
        /// </summary>
        public bool IsRequired { get; set; }

        /// <summary>
        /// Determines if the property has been marked as editable by the administrator.
        /// </summary>
        public bool IsEditable { get; set; }

        /// <summary>
        /// Determines if it is possible edit the property value in the current context.
        /// </summary>
        public bool DoubleClickToEdit { get; set; }

        /// <summary>
        /// Masterdata ID of the underlying <see cref="PropertyDefinition"/>
        /// </summary>
        public Identifier2 PropertyDefinitionMasterID { get; set; }

        /// <summary>
        /// Type of the specific property from <see cref="PropertyDataType"/>
        /// </summary>
        public PropertyDataType PropertyType { get; set; }

        /// <summary>
        /// Text part of the <see cref="PluginWeb_Property"/>
        /// </summary>
        public string TextValue { get; set; }

        /// <summary>
        /// Date part of the <see cref="PluginWeb_Property"/>
        /// </summary>
        public DateTime? DateTimeValue { get; set; }

        /// <summary>
        /// Dropdown selection of the <see cref="PluginWeb_Property"/>
        /// </summary>
        public BoxPropertyDropdown DropdownValue { get; set; }

        /// <inheritdoc cref="PropertyDefinition.ReadItems"/>
        public List<ModelType> RequiredForAssetTypes { get; set; }

        /// <summary>
        /// What is the reason the field is not editable (e.g. Not in the same state as asset...)
        /// </summary>
        public string EditableReason { get; set; }

        /// <summary>
        /// Extra information to be displayed in UI (e.g. Master Sheet)
        /// </summary>
        public string AdditionalText { get; set; }
        
        /// <summary>
        /// A public field rather than a property, so it is not covered by property-based change
        /// notification or binding.
        /// </summary>
        public bool IsFontSubtle;

        #endregion

        public Identifier2 GetProperty()
        {
            return PropertyDefinitionMasterID;
        }
    }
}
