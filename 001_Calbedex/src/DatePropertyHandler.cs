/*
 * Supplies a read-only Date property, fixed definition -989, for models, IFC files, drawings and
 * views, filled from each file's last upload time. ApplyToFiles is the only path that sets a
 * value. ApplyValue rejects every edit because IsEditableFor always returns false, and ShouldSkip
 * holds back certain offline model files.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class DatePropertyHandler : FileUploadHandler
{
    public override string Name => Localizer.Translate(StringResolver.Resolve(539572173));

    public override EntityId PropertyDefinition => (EntityId)(-989L);

    public override List<DocumentKind> AllowedAssetTypes => new List<DocumentKind>()
    {
        DocumentKind.Model,
        DocumentKind.IFC,
        DocumentKind.Drawing,
        DocumentKind.View,
    };

    public override int Priority => 175;

    public override int Category => 4;

    public override bool IsMultiValued => true;

    public override PropertyTypeEnum PropertyType => PropertyTypeEnum.Date;

    public override PluginWeb_Property CreateProperty()
    {
        PluginWeb_Property property = new PluginWeb_Property()
        {
            PropertyName = Name,
            RequiredForAssetTypes = AssetTypeExtensions.ToAssetTypes(AllowedAssetTypes),
            PropertyDefinitionMasterID = PropertyDefinition,
            PropertyType = PropertyType,
            TextValue = null,
            DropdownValue = null
        };

        return property;
    }

    public override bool IsPropertyEditableForFile(UploadCoordinator app)
    {
        return true;
    }

    public override bool IsEditableFor(UploadCoordinator app, PluginWeb_File file, out string message)
    {
        message = string.Empty;
        return false;
    }

    public override bool IsRequiredIn(List<PluginWeb_Folder> folders, PluginWeb_File file)
    {
        return false;
    }

    /// <summary>
    /// For each file that has this property and that ShouldSkip does not hold back, parses
    /// LastUpload and stores it both as DateTimeValue and as its default ToString text. Text that
    /// does not parse leaves the previous value in place.
    /// </summary>
    public override void ApplyToFiles(UploadCoordinator app, List<PluginWeb_File> files)
    {
        foreach (PluginWeb_File f in files)
        {
            PluginWeb_Property p = FindPropertyFor(f);
            if (p == null || ShouldSkip(f))
            {
                continue;
            }
            try
            {
                DateTime lastUpload;
                if (DateTime.TryParse(f.LastUpload, out lastUpload))
                {
                    p.DateTimeValue = lastUpload;
                    p.TextValue = lastUpload.ToString();
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(StringResolver.Resolve(539572030) + f.FileName, ex);
            }
        }
    }

    /// <summary>
    /// IsEditableFor always returns false here, so this never stores value and always returns false
    /// with a message naming the file's native CAD name.
    /// </summary>
    protected override bool ApplyValue(UploadCoordinator app, PluginWeb_File file, PluginWeb_Property p, object value, ref string message)
    {
        string warning;
        if (IsEditableFor(app, file, out warning))
        {
            return true;
        }
        message = StringResolver.Resolve(539621254) + file.NativeCadName + StringResolver.Resolve(539571978);
        return false;
    }

    /// <summary>
    /// Returns null both when the file has no such property and when no date is set.
    /// </summary>
    public override string GetDisplayString(PluginWeb_File file)
    {
        PluginWeb_Property property = FindPropertyFor(file);
        if (property != null)
        {
            DateTime? dateTimeValue = property.DateTimeValue;
            if (!dateTimeValue.HasValue)
            {
                return null;
            }
            return dateTimeValue.GetValueOrDefault().ToString();
        }
        return null;
    }

    public override bool ValidateFiles(UploadCoordinator app, List<PluginWeb_File> files)
    {
        return true;
    }

    /// <summary>
    /// Skips only model files in a project that is offline and not an admin project, whose
    /// LastUpload is non-empty and whose Box version equals the resolved text; every other file is
    /// updated. Example: an offline, non-admin model with LastUpload set and a matching version
    /// returns true at the inner version check.
    /// </summary>
    private bool ShouldSkip(PluginWeb_File file)
    {
        if (file == null || !file.IsModel())
        {
            return false;
        }
        if (!SessionManager.IsAdminProject() && SessionManager.IsOfflineProject())
        {
            if (string.IsNullOrEmpty(file.LastUpload))
            {
                return false;
            }
            if (file.BoxData?.Version == StringResolver.Resolve(539619973))
            {
                return true;
            }
        }
        return false;
    }
}
