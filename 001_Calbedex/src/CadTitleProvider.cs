/*
 * Supplies a multi-valued text property for drawing, view, model and IFC files that holds each
 * file's title, and keeps the property text and the file's Title in step. ApplyToFiles fills the
 * property in bulk from mappings keyed by native file GUID, falling back to the file's current
 * title. TrySetValue stores a title the user enters, and OnFileUpdated rebuilds a default title
 * from the native CAD name or the existing title. After every change, GetOriginalNameText puts the
 * original name in AdditionalText when it differs from the title. The property is never editable
 * or required, and validation always passes.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// Class CadTitleProvider.
/// </summary>
/// <seealso cref="FileUploadHandler" />
internal sealed class CadTitleProvider : FileUploadHandler
{
    /// <summary>
    /// Get label for panel.
    /// </summary>
    /// <value>The label.</value>
    public override string PanelLabel => Localizer.Translate(StringResolver.Resolve(539565805));

    public override EntityId PropertyDefinition => (EntityId)(-987L);

    /// <summary>
    /// Valid formats for asset types.
    /// </summary>
    public override List<DocumentKind> AllowedAssetTypes => new List<DocumentKind>
    {
        DocumentKind.Drawing,
        DocumentKind.View,
        DocumentKind.Model,
        DocumentKind.IFC
    };

    public override int Priority => 225;

    public override int Category => 1;

    public override bool IsMultiValued => true;

    /// <summary>
    /// Type of property.
    /// </summary>
    /// <value>The type of the property.</value>
    public override PropertyTypeEnum PropertyType => PropertyTypeEnum.Text;

    public override string GetHelpText => Localizer.Translate(StringResolver.Resolve(539570255));

    /// <summary>
    /// Get property info.
    /// </summary>
    /// <returns>Property info.</returns>
    public override PluginWeb_Property CreateProperty()
    {
        // TextValue and DropdownValue start null; ApplyToFiles, TrySetValue or OnFileUpdated fill
        // the text later.
        var p = new PluginWeb_Property
        {
            PropertyName = PanelLabel,
            RequiredForAssetTypes = AssetTypeExtensions.ToAssetTypes(AllowedAssetTypes),
            PropertyDefinitionMasterID = PropertyDefinition,
            PropertyType = PropertyType,
            TextValue = null,
            DropdownValue = null
        };

        return p;
    }

    /// <summary>
    /// Returns true whatever the upload state.
    /// </summary>
    public override bool IsPluginDecMatchingEnabled(UploadCoordinator currentData)
    {
        return true;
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

    public override void ApplyToFiles(UploadCoordinator currentData, List<PluginWeb_File> files)
    {
        // Mappings are built once for the whole batch and then searched per file by
        // NativeFileGuid.
        var mappings = FileMappingResolver.BuildMappings(currentData, PropertyDefinition, files);

        foreach (var file in files)
        {
            // Files that have no property for this handler are skipped.
            var property = FindPropertyFor(file);

            if (property == null)
            {
                continue;
            }

            try
            {
                // When no pair has this GUID, mapping is null, the check below fails and the else
                // branch keeps the current title.
                var mapping = mappings.Find(x => x.Key == file.NativeFileGuid);

                // A mapped title is used only for drawings whose pair has both a non-empty key and
                // a non-empty value; it then overwrites both the property and file.Title. Other
                // files only copy their title into the property.
                if (!string.IsNullOrEmpty(mapping?.Key) && !string.IsNullOrEmpty(mapping?.Value) && file.IsDrawing())
                {
                    property.TextValue = mapping.Value;
                    file.Title = mapping.Value;
                }
                else
                {
                    property.TextValue = file.Title;
                }

                // The comparison runs after either branch, so it always uses the title the
                // property now shows.
                property.AdditionalText = GetOriginalNameText(file.Title, file.NativeCadName, file.ExistingBimTitle);
            }
            catch (Exception ex)
            {
                Logger.LogError(StringResolver.Resolve(539572126), ex);
            }
        }
    }

    private static string GetOriginalNameText(string title, string nativeCadName, string existingBimTitle)
    {
        // Admin projects compare against the existing title; all other projects compare against
        // the native CAD name.
        string originalName = SessionManager.IsAdminProject() ? existingBimTitle : nativeCadName;

        // Both sides lose any known suffix before the comparison. A title "Plan" and an original
        // "Plan" plus such a suffix both become "Plan", so the result is empty. An original
        // "Sheet1" yields "Sheet1".
        if (AppUtilities.StripKnownSuffix(title) != AppUtilities.StripKnownSuffix(originalName))
        {
            return AppUtilities.StripKnownSuffix(originalName);
        }

        return string.Empty;
    }

    protected override bool TrySetValue(UploadCoordinator currentData, PluginWeb_File nativeCADFile, PluginWeb_Property property, object propertyValue, ref string result)
    {
        // Model files report success and nothing is changed.
        if (nativeCADFile.IsModel())
        {
            return true;
        }

        // Convert.ToString turns a null value into an empty string, so null takes the reset path
        // below.
        string newValue = Convert.ToString(propertyValue);
        var titleProperty = FindPropertyFor(nativeCADFile);

        // With no property the call fails and result is left unchanged.
        if (titleProperty == null)
        {
            return false;
        }

        // An empty value restores the default title through OnFileUpdated instead of storing an
        // empty title.
        if (string.IsNullOrEmpty(newValue))
        {
            OnFileUpdated(nativeCADFile, titleProperty);

            return true;
        }

        nativeCADFile.Title = newValue;
        titleProperty.TextValue = newValue;
        titleProperty.AdditionalText = GetOriginalNameText(newValue, nativeCADFile.NativeCadName, nativeCADFile.ExistingBimTitle);

        return true;
    }

    /// <summary>
    /// Does nothing without a property. Otherwise it uses the native CAD name in admin projects or
    /// when no existing title is set, and the existing title in all other cases. The chosen name is
    /// sanitized, then stripped of any known suffix.
    /// </summary>
    public override void OnFileUpdated(PluginWeb_File file, PluginWeb_Property titleProperty)
    {
        if (titleProperty == null)
        {
            return;
        }

        string title;

        if (SessionManager.IsAdminProject() || string.IsNullOrEmpty(file.ExistingBimTitle))
        {
            title = AppUtilities.StripKnownSuffix(AppUtilities.SanitizeFileName(file.NativeCadName));
        }
        else
        {
            title = AppUtilities.StripKnownSuffix(AppUtilities.SanitizeFileName(file.ExistingBimTitle));
        }

        // The same value goes to the file and the property, so AdditionalText is compared against
        // what is shown.
        file.Title = title;
        titleProperty.TextValue = title;
        titleProperty.AdditionalText = GetOriginalNameText(title, file.NativeCadName, file.ExistingBimTitle);
    }

    /// <summary>
    /// Returns the title text; when the file has no property it logs its GUID at debug level and
    /// returns null.
    /// </summary>
    public override string GetDisciplineValueForPopUp(PluginWeb_File webFile)
    {
        var titleProperty = FindPropertyFor(webFile);

        if (titleProperty != null)
        {
            return titleProperty.TextValue;
        }

        Logger.LogDebug(StringResolver.Resolve(539570472) + webFile.NativeFileGuid + StringResolver.Resolve(539572207), null);

        return null;
    }

    /// <summary>
    /// No checks are made; every batch passes.
    /// </summary>
    public override bool ValidateFiles(UploadCoordinator currentData, List<PluginWeb_File> webFiles)
    {
        return true;
    }
}
