/*
 * Handles the file-name property when files are uploaded. It reports fixed metadata: a translated
 * name and help text, a definition key, the allowed document kinds and a text type. It builds an
 * empty web property that ApplyToFiles or TrySetPropertyValue later fills. Both fill paths set the
 * property text and rewrite the file's upload name through AppendCadProgram. Both also use
 * CalculateAdditionalText to show the original name whenever the chosen name differs from it. The
 * property is never editable or required, and validation always passes.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class FileNameProperty : FileUploadHandler
{
    public override string GetPropertyName()
    {
        return Localizer.Translate(StringResolver.Resolve(539565820));
    }
    public override LongKey PropertyDefinition()
    {
        // The same key identifies the definition in CreateProperty and selects the mapping entries
        // in ApplyToFiles.
        return (LongKey)(-991L);
    }
    public override List<DocumentKind> AllowedAssetTypes()
    {
        return new List<DocumentKind>()
        {   DocumentKind.Model,
            DocumentKind.IFC,
            DocumentKind.Drawing,
            DocumentKind.View};
    }

    public override int Priority()
    {
        return 225;
    }

    public override int Category()
    {
        return 1;
    }

    public override bool IsMultiValued()
    {
        return true;
    }

    public override PropertyTypeEnum PropertyType()
    {
        return PropertyTypeEnum.Text;
    }

    public override string GetHelpText()
    {
        return Localizer.Translate(StringResolver.Resolve(539570572), new object[] { PluginSession.GetProgramType().ToString() });
    }

    public override PluginWeb_Property CreateProperty()
    {
        // Text and dropdown values start empty; ApplyToFiles, TrySetPropertyValue or OnFileUpdated
        // supply the text later.
        var webProperty = new PluginWeb_Property()
        {
            PropertyName = this.GetPropertyName(),
            RequiredForAssetTypes = AssetTypeExtensions.ToAssetTypes(this.AllowedAssetTypes()),
            PropertyDefinitionMasterID = this.PropertyDefinition(),
            PropertyType = this.PropertyType(),
            TextValue = null,
            DropdownValue = null
        };
        return webProperty;
    }

    public override bool DoApplyPropertyForApp(UploadCoordinator modelPublish)
    {
        return true;
    }

    public override bool IsEditableFor(UploadCoordinator modelPublish, PluginWeb_File pluginWebFile, out string message)
    {
        // No file can edit this property, and the caller gets an empty message rather than a
        // reason.
        message = string.Empty;
        return false;
    }

    public override bool IsRequiredIn(List<PluginWeb_Folder> localFolders, PluginWeb_File uploadFile)
    {
        return false;
    }

    public override void ApplyToFiles(UploadCoordinator modelPublish, List<PluginWeb_File> pluginWebFiles)
    {
        // Mappings are built once for the whole batch; each entry pairs a file GUID (Key) with a
        // mapped name (Value).
        var dataCsvEntries = FileMappingResolver.BuildMappings(modelPublish, this.PropertyDefinition(), pluginWebFiles);
        foreach (var item in pluginWebFiles)
        {
            // Files that lack this property are skipped entirely, so the finally block below does
            // not run for them.
            var pwProp = FindPropertyFor(item);
            if (pwProp == null) { continue; }
            try
            {
                // Find returns the first matching entry, so later duplicates for the same GUID are
                // ignored. When nothing matches, the null-conditional checks send the file to the
                // else branch.
                var csvRow = dataCsvEntries.Find(m => m.Key == item.NativeFileGuid);
                if (string.IsNullOrEmpty(csvRow?.Key) == false && string.IsNullOrEmpty(csvRow?.Value) == false)
                {
                    pwProp.TextValue = csvRow.Value;
                    // The property text keeps the mapped value as given, while FileName gets the
                    // extension or suffix from AppendCadProgram.
                    item.FileName = AppendCadProgram(csvRow.Value, item);
                }
                else
                {
                    // With no usable mapping, the file keeps its current name and the property
                    // simply mirrors it.
                    pwProp.TextValue = item.FileName;
                }
            }
            catch (System.Exception ex)
            {
                // A failure is logged and the loop moves on to the next file, leaving this
                // property with whatever was set before the exception.
                Logger.LogError(string.Concat(StringResolver.Resolve(539570654), item.FileName), ex);
            }
            finally
            {
                // This runs even after an exception, so AdditionalText always matches whatever
                // FileName ended up as.
                pwProp.AdditionalText = CalculateAdditionalText(item.FileName, item.NativeCadName, item.ExistingBimTitle);
            }
        }
    }

    static private string CalculateAdditionalText(string fileName, string nativeCadName, string existingBimTitle)
    {
        // Admin projects compare against the existing title and other projects against the native
        // CAD name; either one is sanitized first.
        var compareName = AppUtilities.SanitizeFileName(SessionManager.IsAdminProject() ? existingBimTitle : nativeCadName);
        // Both sides pass through StripKnownSuffix, so names that differ only by that suffix count
        // as the same.
        if (AppUtilities.StripKnownSuffix(fileName) != AppUtilities.StripKnownSuffix(compareName))
        {
            return AppUtilities.StripKnownSuffix(compareName); // If filenames not the same, we show original.
        }

        return string.Empty;
    }

    protected override bool TrySetPropertyValue(UploadCoordinator modelPublish, PluginWeb_File pluginWebFile, PluginWeb_Property pluginWebProperty, object entryValue, ref string message)
    {
        // Convert.ToString turns a null entry into an empty string, so null and empty both take
        // the reset path below.
        string csvValue = System.Convert.ToString(entryValue);
        var pwProp = FindPropertyFor(pluginWebFile);
        if (pwProp == null)
        {
            return false;
        }

        if (string.IsNullOrEmpty(csvValue))
        {
            // An empty value restores the sanitized native CAD name, and AdditionalText is cleared
            // without any comparison.
            var filename = AppUtilities.SanitizeFileName(pluginWebFile.NativeCadName);
            pluginWebFile.FileName = AppendCadProgram(filename, pluginWebFile);
            pwProp.TextValue = filename;
            pwProp.AdditionalText = string.Empty;
            return true;
        }

        pluginWebFile.FileName = AppendCadProgram(csvValue, pluginWebFile);
        pwProp.TextValue = csvValue;
        // The comparison uses the raw value, not the FileName that now has the extension appended.
        pwProp.AdditionalText = CalculateAdditionalText(csvValue, pluginWebFile.NativeCadName, pluginWebFile.ExistingBimTitle);
        return true;
    }

    static private string AppendCadProgram(string csvValue, PluginWeb_File pluginWebFile)
    {
        // For a model such as native "a.dwg", a name that strips to "Plan" becomes "Plan.dwg", and
        // "Plan.dwg" stays as it is. A native name with no extension gives "", so nothing is
        // appended.
        if (pluginWebFile.IsModel())
        {
            string extNative = System.IO.Path.GetExtension(pluginWebFile.NativeCadName);
            csvValue = AppUtilities.StripKnownSuffix(csvValue);
            if (csvValue != null)
            {
                if (csvValue.EndsWith(extNative) == false)
                {
                    csvValue = string.Concat(csvValue, extNative);
                }
            }
            return csvValue;
        }
        else
        {
            // For other files, a fixed resolved suffix is appended only when the name does not
            // already end with it; a null name is returned unchanged.
            if (csvValue != null && csvValue.EndsWith(StringResolver.Resolve(539621166)) == false)
            {
                csvValue = string.Concat(csvValue, StringResolver.Resolve(539621166));
            }
            return csvValue;
        }
    }

    public override void OnFileUpdated(PluginWeb_File pluginWebFile, PluginWeb_Property pluginWebProperty)
    {
        if (pluginWebProperty != null)
        {
            // An update resets the text to the sanitized native CAD name and clears
            // AdditionalText; a null property is left alone.
            pluginWebProperty.TextValue = AppUtilities.SanitizeFileName(pluginWebFile.NativeCadName);
            pluginWebProperty.AdditionalText = string.Empty;
        }
    }

    public override string GetCurrentTextValueIfInitialized(PluginWeb_File pluginWebFile)
    {
        var pwProp = FindPropertyFor(pluginWebFile);
        if (pwProp != null)
        {
            return pwProp.TextValue;
        }
        // A missing property is logged with the file GUID, and the caller receives null instead of
        // a text value.
        Logger.LogError(string.Concat(StringResolver.Resolve(539570472), pluginWebFile.NativeFileGuid, StringResolver.Resolve(539570455)), null);
        return null;
    }

    public override bool ValidateFiles(UploadCoordinator modelPublish, List<PluginWeb_File> pluginWebFiles)
    {
        return true;
    }
}
