/*
 * Supplies a read-only version property, fixed definition -990, for models, IFC files, drawings
 * and views. ApplyToFiles copies each file's Box version text into the property, and ApplyValue
 * always refuses edits because IsEditableFor always returns false.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class VersionPropertyHandler : FileUploadHandler
{
    public override string Name => Localizer.Translate(StringResolver.Resolve(539597985));

    public override EntityId PropertyDefinition => (EntityId)(-990L);

    public override List<DocumentKind> AllowedAssetTypes => new List<DocumentKind>()
    {
        DocumentKind.Model,
        DocumentKind.IFC,
        DocumentKind.Drawing,
        DocumentKind.View,
    };

    public override int Priority => 75;

    public override int Category => 2;

    public override bool IsMultiValued => true;

    /// <summary>
    /// Declared as Integer, yet the value is held only in TextValue as the Box version string.
    /// </summary>
    public override PropertyTypeEnum PropertyType => PropertyTypeEnum.Integer;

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

    /// <summary>
    /// Depends only on the session: true when SessionManager reports a restricted session, whatever
    /// the coordinator.
    /// </summary>
    public override bool IsPropertyEditableForFile(UploadCoordinator app)
    {
        return SessionManager.IsRestricted();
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

    public override void ApplyToFiles(UploadCoordinator app, List<PluginWeb_File> files)
    {
        foreach (PluginWeb_File f in files)
        {
            PluginWeb_Property p = FindPropertyFor(f);
            if (p == null)
            {
                continue;
            }
            try
            {
                // A file without BoxData throws here; the exception is logged with the file name
                // and the loop moves on to the next file.
                p.TextValue = f.BoxData.Version;
            }
            catch (Exception ex)
            {
                Logger.LogError(StringResolver.Resolve(539570545) + f.FileName, ex);
            }
        }
    }

    /// <summary>
    /// IsEditableFor is always false, so no value is ever stored, and the message names the file's
    /// native CAD name.
    /// </summary>
    protected override bool ApplyValue(UploadCoordinator app, PluginWeb_File file, PluginWeb_Property p, object value, ref string message)
    {
        string warning;
        if (IsEditableFor(app, file, out warning))
        {
            return true;
        }
        message = StringResolver.Resolve(539621254) + file.NativeCadName + StringResolver.Resolve(539570364);
        return false;
    }

    /// <summary>
    /// A file lacking this property is logged as an error with its native file GUID and yields null
    /// rather than an empty string.
    /// </summary>
    public override string GetDisplayString(PluginWeb_File file)
    {
        PluginWeb_Property property = FindPropertyFor(file);
        if (property != null)
        {
            return property.TextValue;
        }
        else
        {
            Logger.LogError(StringResolver.Resolve(539570472) + file.NativeFileGuid + StringResolver.Resolve(539570316), null);
            return null;
        }
    }

    public override bool ValidateFiles(UploadCoordinator app, List<PluginWeb_File> files)
    {
        return true;
    }
}
