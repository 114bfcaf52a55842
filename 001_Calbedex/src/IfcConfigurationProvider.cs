/*
 * Provides a single-valued text property for IFC files only, showing each file's IFC
 * configuration. When that configuration is empty, a default resolved string is shown instead. The
 * property is never editable or required, and DEC matching is off. TrySetValue writes any given
 * value straight to the text; a missing property fails with a message that names the file.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// Class IfcConfigurationProvider.
/// </summary>
internal sealed class IfcConfigurationProvider : FileUploadHandler
{
    /// <summary>
    /// Get label for panel.
    /// </summary>
    /// <value>The label.</value>
    public override string PanelLabel => Localizer.Translate(StringResolver.Resolve(539570411));

    public override EntityId PropertyDefinition => (EntityId)(-998L);

    /// <summary>
    /// Valid formats for asset types.
    /// </summary>
    public override List<DocumentKind> AllowedAssetTypes => new List<DocumentKind>
    {
        DocumentKind.IFC
    };

    public override int Priority => 0;

    public override int Category => 0;

    public override bool IsMultiValued => false;

    /// <summary>
    /// Type of property.
    /// </summary>
    /// <value>The type of the property.</value>
    public override PropertyTypeEnum PropertyType => PropertyTypeEnum.Text;

    public override string GetHelpText => Localizer.Translate(StringResolver.Resolve(539570387));

    /// <summary>
    /// Get property info.
    /// </summary>
    /// <returns>Property info.</returns>
    public override PluginWeb_Property CreateProperty()
    {
        // TextValue stays null until ApplyToFiles or TrySetValue sets it.
        var p = new PluginWeb_Property
        {
            PropertyName = PanelLabel,
            PropertyDefinitionMasterID = PropertyDefinition,
            PropertyType = PropertyType,
            TextValue = null,
            RequiredForAssetTypes = AssetTypeExtensions.ToAssetTypes(AllowedAssetTypes),
            DropdownValue = null
        };

        return p;
    }

    public override void ApplyToFiles(UploadCoordinator currentData, List<PluginWeb_File> files)
    {
        foreach (var file in files)
        {
            var property = FindPropertyFor(file);

            if (property == null)
            {
                continue;
            }

            // Files with a null or empty IFCConfiguration get the fallback text rather than an
            // empty value.
            property.TextValue = !string.IsNullOrEmpty(file.IFCConfiguration) ? file.IFCConfiguration : StringResolver.Resolve(539570202);
        }
    }

    /// <summary>
    /// Every file is reported as not editable, with an empty reason.
    /// </summary>
    public override bool IsEditableFor(UploadCoordinator currentData, PluginWeb_File file, out string reason)
    {
        reason = string.Empty;

        return false;
    }

    public override bool IsRequiredIn(List<PluginWeb_Folder> folders, PluginWeb_File file)
    {
        return false;
    }

    /// <summary>
    /// Check if DEC matching is enabled on the CAD-lead-level project.
    /// </summary>
    /// <param name="currentData">The plugin upload data.</param>
    /// <returns>True is DEC matching is enabled for this plugin.</returns>
    public override bool IsPluginDecMatchingEnabled(UploadCoordinator currentData)
    {
        // Unlike the title and level handlers, this one always returns false.
        return false;
    }

    protected override bool TrySetValue(UploadCoordinator currentData, PluginWeb_File nativeCADFile, PluginWeb_Property property, object propertyValue, ref string result)
    {
        // The value is stored unchecked; Convert.ToString turns null into an empty string.
        if (property != null)
        {
            var newValue = System.Convert.ToString(propertyValue);
            property.TextValue = newValue;

            return true;
        }

        // Without a property the call fails, and result names the file's native CAD name between
        // two resolved strings.
        result = StringResolver.Resolve(539621254) + nativeCADFile.NativeCadName + StringResolver.Resolve(539570191);

        return false;
    }

    public override string GetDisciplineValueForPopUp(PluginWeb_File file)
    {
        // Null when the file has no property for this handler.
        return FindPropertyFor(file)?.TextValue;
    }

    /// <summary>
    /// No checks are made; every batch passes.
    /// </summary>
    public override bool ValidateFiles(UploadCoordinator currentData, List<PluginWeb_File> webFiles)
    {
        return true;
    }
}
