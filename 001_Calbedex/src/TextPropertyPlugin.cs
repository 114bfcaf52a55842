/*
 * Defines a hidden, read-only text property for one custom property name, with its definition id
 * taken from CustomPropertyIdRegistry. The constructor fixes all metadata in fields that the
 * accessor overrides return. While the ready flag is unset, ApplyToFiles reads values keyed by
 * native file GUID from the coordinator's property store. It writes each non-blank value into the
 * file's existing property or into a new one from CreateProperty. Because the plugin is hidden,
 * ApplyToFiles then sets ready, so later calls skip loading. GetDisplayValue works only after that
 * point, and the editing and requirement checks give fixed answers.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed partial class TextPropertyPlugin : FileUploadHandler
{
    public TextPropertyPlugin(string name)
    {
        propertyName = name;
        // The registry result is cast through long into EntityId; the same name always yields
        // whatever id the registry holds for it.
        propertyDefinitionId = (EntityId)(long)CustomPropertyIdRegistry.GetCustomPropertyId(name);
        propertyType = PropertyTypeEnum.Text;
        allowedAssetTypes = new List<DocumentKind>
        {
            DocumentKind.Drawing,
            DocumentKind.Model,
            DocumentKind.View
        };
        isMultiValued = true;
        // Category is the largest int, and priority 150 is below the 350 used by the folder path
        // property.
        category = int.MaxValue;
        priority = 150;
        isHidden = true;
    }

    public override string PropertyName()
    {
        return propertyName;
    }

    public override EntityId PropertyDefinition()
    {
        return propertyDefinitionId;
    }

    public override PropertyTypeEnum PropertyType()
    {
        return propertyType;
    }

    public override List<DocumentKind> AllowedAssetTypes()
    {
        return allowedAssetTypes;
    }

    public override int Priority()
    {
        return priority;
    }

    public override int Category()
    {
        return category;
    }

    public override bool IsMultiValued()
    {
        return isMultiValued;
    }

    public override bool IsHidden()
    {
        return isHidden;
    }

    public override bool IsCustomProperty()
    {
        return true;
    }

    public override string GetHelpText()
    {
        return Localizer.Translate(StringResolver.Resolve(539571789));
    }

    public override PluginWeb_Property CreateProperty()
    {
        PluginWeb_Property pluginWeb_Property = new PluginWeb_Property
        {
            PropertyName = PropertyName(),
            PropertyDefinitionMasterID = PropertyDefinition(),
            PropertyType = PropertyType(),
            RequiredForAssetTypes = AssetTypeExtensions.ToAssetTypes(AllowedAssetTypes())
        };
        // IsFontSubtle is the only extra setting beyond the base fields; TextValue is left for
        // ApplyToFiles to fill.
        pluginWeb_Property.IsFontSubtle = true;
        return pluginWeb_Property;
    }

    public override void ApplyToFiles(UploadCoordinator coordinator, List<PluginWeb_File> files)
    {
        PluginWeb_File pluginWeb_File = null;
        if (!GetReady())
        {
            Dictionary<string, string> dictionary = coordinator.GetPropertyStore().GetValuesByFileGuid(PropertyName());
            foreach (PluginWeb_File item in files)
            {
                pluginWeb_File = item;
                // TryGetValue leaves value null when the GUID is absent, so a missing value and a
                // blank value both skip the file and leave any existing property unchanged.
                dictionary.TryGetValue(pluginWeb_File.NativeFileGuid, out var value);
                if (string.IsNullOrWhiteSpace(value))
                {
                    continue;
                }

                // An existing property with this definition is updated in place rather than having
                // a duplicate added to the file.
                PluginWeb_Property propertyIfExists = pluginWeb_File.GetPropertyIfExists(PropertyDefinition());
                if (propertyIfExists != null)
                {
                    propertyIfExists.TextValue = value;
                    continue;
                }

                PluginWeb_Property pluginWeb_Property = CreateProperty();
                pluginWeb_Property.TextValue = value;
                pluginWeb_File.Properties.Add(pluginWeb_Property);
            }
        }

        // With isHidden set true in the constructor, the first call marks the plugin ready, and
        // later calls no longer reload the store.
        if (IsHidden())
        {
            SetReady(true);
        }
    }

    protected override bool ValidateValue(UploadCoordinator coordinator, PluginWeb_File file, PluginWeb_Property property, object value, ref string message)
    {
        throw new NotImplementedException(StringResolver.Resolve(539571610));
    }

    public override bool ValidateFiles(UploadCoordinator coordinator, List<PluginWeb_File> files)
    {
        throw new NotImplementedException(StringResolver.Resolve(539571610));
    }

    public override string GetDisplayValue(PluginWeb_File file)
    {
        // Once ready, a file without the property shows an empty string instead of null.
        if (GetReady())
        {
            PluginWeb_File pluginWeb_File = file;
            PluginWeb_Property propertyIfExists = pluginWeb_File.GetPropertyIfExists(PropertyDefinition());
            return propertyIfExists != null ? propertyIfExists.TextValue : string.Empty;
        }

        // Calling this before ApplyToFiles has set ready throws instead of returning a value.
        throw new PluginConfigurationException(StringResolver.Resolve(539571678));
    }

    public override bool IsEditableIn(UploadCoordinator coordinator)
    {
        return false;
    }

    public override bool IsEditableFor(UploadCoordinator coordinator, PluginWeb_File file, out string reason)
    {
        reason = string.Empty;
        return false;
    }

    public override bool IsRequiredIn(List<PluginWeb_Folder> folders, PluginWeb_File file)
    {
        return false;
    }

    /// <summary>
    /// Any file passes the required check, including one without this property.
    /// </summary>
    public override bool ValidateRequired(PluginWeb_File file, PluginWeb_Property property, out string message)
    {
        message = string.Empty;
        return true;
    }
}
