/*
 * Supplies a text property for drawings and views whose value comes from the project's discipline
 * selection settings. FillValues writes each file's text in one of two ways: it copies a constant
 * from those settings, or it reads a named parameter from the native file. IsVisibleFor reports
 * the column as visible once any project file holds non-blank text. Direct edits go through
 * TrySetValue, while TryValidateFile and IsAvailableInFolder always answer false.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;

using System;
using System.Collections.Generic;

///<summary>
///A subclass of the property base class that contains property data for the sub-discipline.
///</summary>
internal sealed class DisciplineProperty : PropertyProviderBase {
    /// <summary>
    /// Holds -993, the same id that GetPropertyText looks up as a literal, so DefinitionMasterId
    /// and the static lookup address the same property.
    /// </summary>
    private static readonly int rootFolderId = -993;

    public static string GetPropertyName() {
        return Localizer.Localize(StringTable.Get(-1738745447));
    }

    public override string PropertyName => GetPropertyName();

    public override EntityId DefinitionMasterId => (EntityId)(long)rootFolderId;

    public override List<AssetType> RequiredAssetTypes => [
        AssetType.Drawing,
        AssetType.View,
    ];

    public override int SortOrder => 100;

    public override int ColumnWidth => 20;

    public override bool IsVisible => true;

    public override PropertyKind PropertyType => PropertyKind.Text;

    public override string DisplayName => Localizer.Localize(StringTable.Get(-1738744705));

    public override PluginWeb_Property CreateProperty() {
        PluginWeb_Property property = new() {
            PropertyName = PropertyName,

            RequiredForAssetTypes = RequiredAssetTypes,

            PropertyDefinitionMasterID = DefinitionMasterId,

            PropertyType = PropertyType,

            TextValue = null,

            DropdownValue = null,
        };

        return property;
    }

    /// <summary>
    /// Static helper that needs no instance; a null file and a file without the property both yield
    /// null through the null-conditional chain.
    /// </summary>
    public static string GetPropertyText(PluginWeb_File pluginWebFile) {
        PluginWeb_Property pluginWebProperty = pluginWebFile?.GetPropertyIfExists((EntityId)(-993L));

        return pluginWebProperty?.TextValue;
    }

    public override bool TryValidateFile(UploadContext uploadContext, PluginWeb_File pluginWebFile, out string modifyPropertyFailReason) {
        modifyPropertyFailReason = string.Empty;

        return false;
    }

    public override bool IsAvailableInFolder(List<PluginWeb_Folder> pluginWebFolders, PluginWeb_File pluginWebFile) {
        return false;
    }

    public override bool IsVisibleFor(UploadContext uploadContext) {
        // Scans every file in the project rather than a list passed in, so a single file with
        // non-blank text is enough to return true.
        foreach (PluginWeb_File pluginWebFile in uploadContext.GetProject().Files) {
            PluginWeb_Property pluginWebProperty = pluginWebFile.GetPropertyIfExists(DefinitionMasterId);

            if (pluginWebProperty == null) {
                continue;
            }

            if (!string.IsNullOrWhiteSpace(pluginWebProperty.TextValue)) {
                return true;
            }
        }

        return false;
    }

    public override void FillValues(UploadContext uploadContext, List<PluginWeb_File> pluginWebFiles) {
        // Without a discipline selection nothing is written, and existing text values stay as they
        // are.
        PluginWeb_DisciplineSelection pluginWebDisciplineSelection = uploadContext.GetProject().Settings.GetDisciplineSelection();

        if (pluginWebDisciplineSelection == null) {
            return;
        }

        for (int pluginWebFileIndex = 0; pluginWebFileIndex < pluginWebFiles.Count; pluginWebFileIndex++) {
            PluginWeb_File pluginWebFile = pluginWebFiles[pluginWebFileIndex];

            PluginWeb_Property pluginWebProperty = GetProperty(pluginWebFile);

            if (pluginWebProperty == null) {
                continue;
            }

            //If it's a constant sub-discipline
            if (pluginWebDisciplineSelection.ConstantSubDiscipline) {
                // The constant takes precedence over a parameter name and is copied as is, so a
                // null or blank constant also ends up as the text.
                pluginWebProperty.TextValue = pluginWebDisciplineSelection.ConstantValueSubDiscipline;
            }
            else if (!string.IsNullOrWhiteSpace(pluginWebDisciplineSelection.SubDiscipline)) {
                // Reads the parameter named by SubDiscipline for this file's native GUID; when
                // neither branch applies, the value is left untouched.
                pluginWebProperty.TextValue = uploadContext.GetParameterReader().ReadValue(pluginWebFile.NativeFileGuid, pluginWebDisciplineSelection.SubDiscipline);
            }
        }
    }

    protected override bool TrySetValue(UploadContext uploadContext, PluginWeb_File pluginWebFile, PluginWeb_Property pluginWebProperty, object currentPropertyValue, ref string modifyPropertyFailReason) {
        if (pluginWebProperty == null) {
            modifyPropertyFailReason = StringTable.Get(-1738761059) + pluginWebFile.NativeCadName + StringTable.Get(-1738744790);

            return false;
        }

        // Convert.ToString turns a null value into an empty string and any other object into its
        // string form, e.g. the integer 12 becomes "12".
        pluginWebProperty.TextValue = Convert.ToString(currentPropertyValue);

        return true;
    }

    public override string GetTextValue(PluginWeb_File file) {
        PluginWeb_Property pluginWebProperty = GetProperty(file);

        //Return nothing if there is no property
        return pluginWebProperty?.TextValue;
    }

    public override bool IsSupported(UploadContext uploadContext, List<PluginWeb_File> pluginWebFiles) {
        return true;
    }
}
