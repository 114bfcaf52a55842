/*
 * Describes a text title property for drawing, view, model and IFC assets in an upload, and fills
 * each file's title property either from a per-file master list or from the file's own title. It
 * keeps file.Title, the property's TextValue and its AdditionalText in step when a value is
 * filled, set or reset. All three paths use GetAdditionalText. Titles taken from the master list
 * or from defaults are passed through PathHelper.StripKnownExtension, while a value given to
 * SetPropertyValue is stored as given.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models.PluginUploadModels;

internal sealed class DrawingTitleProvider : PropertyProviderBase
{
    public override string PropertyName()
    {
        return Localizer.kdt(StringTable.gfn(-1738767452));
    }

    public override EntityId PropertyDefinitionKey()
    {
        return (EntityId)(-987L);
    }

    public override List<AssetType> ApplicableAssetTypes()
    {
        return new List<AssetType>
        {
            AssetType.Drawing,
            AssetType.View,
            AssetType.Model,
            AssetType.IFC
        };
    }

    public override int MaxTextLength()
    {
        // The text limit is 425 characters when the feature flag is on and 225 otherwise.
        return !FeatureFlags.IsEnabled() ? 225 : 425;
    }

    public override int SortOrder()
    {
        return 1;
    }

    public override bool IsEditable()
    {
        return true;
    }

    public override PropertyKind PropertyType()
    {
        return PropertyKind.Text;
    }

    public override string DisplayName()
    {
        return Localizer.kdt(StringTable.gfn(-1738745435));
    }

    public override PluginWeb_Property BuildPropertyDescriptor()
    {
        // The descriptor starts with no text or dropdown value. Per-file values are written by
        // FillDrawingTitles, SetPropertyValue and ResetTitleToDefault.
        var property = new PluginWeb_Property
        {
            PropertyName = PropertyName(),
            RequiredForAssetTypes = ApplicableAssetTypes(),
            PropertyDefinitionMasterID = PropertyDefinitionKey(),
            PropertyType = PropertyType(),
            TextValue = null,
            DropdownValue = null
        };
        return property;
    }

    public override bool IsApplicableTo(UploadContext context)
    {
        return true;
    }

    public override bool TryValidate(UploadContext context, PluginWeb_File file, out string error)
    {
        error = string.Empty;
        return false;
    }

    public override bool ShouldSkipFile(List<PluginWeb_Folder> folders, PluginWeb_File file)
    {
        return false;
    }

    public override void FillDrawingTitles(UploadContext context, List<PluginWeb_File> files)
    {
        // The result is a list of key/value pairs whose Key is compared with each file's
        // NativeFileGuid below.
        var titles = PropertyBuilder.GetFileMasterList(context, PropertyDefinitionKey(), files);
        foreach (var file in files)
        {
            string formattedTitle = null;
            var property = GetProperty(file);
            // Files that have no property of this kind are left untouched.
            if (property == null) continue;

            try
            {
                var match = titles.Find(pair => pair.Key == file.NativeFileGuid);
                // The master-list value is used only for drawings whose matching pair has a
                // non-empty key and value, and it replaces both the property text and file.Title.
                // Any other file gets only its property text updated, from its own title, and
                // file.Title is left as it was.
                if (match != null && !string.IsNullOrEmpty(match.Key) && !string.IsNullOrEmpty(match.Value) &&
                    file.IsDrawing())
                {
                    var title = PathHelper.StripKnownExtension(match.Value);
                    property.TextValue = title;
                    file.Title = title;
                }
                else
                {
                    formattedTitle = PathHelper.StripKnownExtension(file.Title);
                    property.TextValue = formattedTitle;
                }

                // In the master-list branch formattedTitle is still null, so the already stripped
                // file.Title is compared. In the other branch the stripped title is compared.
                property.AdditionalText = GetAdditionalText(formattedTitle ?? file.Title, file.NativeCadName, file.ExistingBimTitle);
            }
            catch (System.Exception ex)
            {
                // A failure on one file is logged and the loop moves on to the next file.
                Logger.Error(StringTable.gfn(-1738745518), ex);
            }
        }
    }


    /// <summary>
    /// Picks a reference name: the existing BIM title when the override flag is on, otherwise the
    /// native CAD name. Both the title and the reference are stripped of known extensions. If they
    /// match, the result is empty; otherwise the stripped reference is returned. For example, a
    /// title and CAD name that strip to the same text give empty, while a different CAD name gives
    /// that name.
    /// </summary>
    private static string GetAdditionalText(string title, string nativeCadName, string existingBimTitle)
    {
        var namExcludeFormatted = PathHelper.StripKnownExtension(FeatureFlags.IsBimTitleOverrideEnabled() ? existingBimTitle : nativeCadName);
        return PathHelper.StripKnownExtension(title) == namExcludeFormatted ? string.Empty : namExcludeFormatted;
    }


    protected override bool SetPropertyValue(
        UploadContext context,
        PluginWeb_File file,
        PluginWeb_Property property,
        object newValue,
        ref string error
        )
    {
        // Model files accept any value and nothing is changed.
        if (file.IsModel()) return true;
        var value = Convert.ToString(newValue);
        var prop = GetProperty(file);
        // The file's own property is looked up and changed. The property parameter is not used.
        if (prop == null) return false;
        
        // Convert.ToString returns an empty string for null, so a null value also resets the title
        // to its default.
        if (string.IsNullOrEmpty(value))
        {
            ResetTitleToDefault(file, prop);
            return true;
        }

        // A non-empty value is stored exactly as given, without stripping the extension.
        file.Title = value;
        prop.TextValue = value;
        prop.AdditionalText =  GetAdditionalText(value, file.NativeCadName, file.ExistingBimTitle);
        
        return true;
    }

    public override void ResetTitleToDefault(PluginWeb_File file, PluginWeb_Property property)
    {
        // With no property, the file's title is also left unchanged.
        if (property == null) return;
        // The native CAD name is used when the override flag is on or the file has no existing BIM
        // title. Otherwise the existing BIM title is used. For example, with the flag off and a
        // BIM title present, the BIM title wins.
        var title = PathHelper.StripKnownExtension(FeatureFlags.IsBimTitleOverrideEnabled() || string.IsNullOrEmpty(file.ExistingBimTitle)
            ? file.NativeCadName
            : file.ExistingBimTitle);
        file.Title = title;
        property.TextValue = title;
        property.AdditionalText = GetAdditionalText(title, file.NativeCadName, file.ExistingBimTitle);
    }

    public override string GetPropertyText(PluginWeb_File file)
    {
        var property = GetProperty(file);

        if (property != null) return property.TextValue;

        // The warning carries the file's GUID, and null is returned in place of a title.
        Logger.Warning(string.Concat(StringTable.gfn(-1738745133), file.NativeFileGuid, StringTable.gfn(-1738745595)), null);
        return null;
    }

    public override bool CanUploadBatch(UploadContext context, List<PluginWeb_File> files)
    {
        return true;
    }
}
