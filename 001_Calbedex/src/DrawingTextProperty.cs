/*
 * Defines a read-only text property for drawing files whose value is copied from the drawing's
 * Category. ApplyToFiles fills TextValue for each file that carries the property. Because
 * IsEditableFor always returns false, TrySetValue rejects every change with an error. The property
 * is offered only when the document set holds at least one native file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Calbedex.Plugins.Core.RPC;

internal sealed class DrawingTextProperty : FileUploadHandler
{
    #region 預設參數

    public override string DisplayName()
        => Localizer.Translate(StringResolver.Resolve(539592890));

    public override EntityId PropertyDefinition()
        => (EntityId)(-992L);

    public override List<DocumentKind> AllowedAssetTypes()
        => new List<DocumentKind>
        {
            DocumentKind.Drawing,
        };

    public override int Priority()
        => 100;

    public override int Category()
        => 15;

    public override bool IsMultiValued()
        => true;

    public override PropertyTypeEnum PropertyType()
        => PropertyTypeEnum.Text;

    /// <summary>
    /// Inserts the current program type into a translated help string.
    /// </summary>
    public override string GetHelpText()
        => Localizer.Translate(StringResolver.Resolve(539570748), PluginSession.GetProgramType().ToString());

    public override PluginWeb_Property CreateProperty()
    {
        PluginWeb_Property property = new PluginWeb_Property();
        property.PropertyName = DisplayName();
        property.RequiredForAssetTypes = AssetTypeExtensions.ToAssetTypes(AllowedAssetTypes());
        property.PropertyDefinitionMasterID = PropertyDefinition();
        property.PropertyType = PropertyType();
        property.TextValue = null;
        property.DropdownValue = null;
        return property;
    }

    public override bool IsEditableFor(UploadCoordinator coordinator, PluginWeb_File file, out string error)
    {
        error = string.Empty;
        return false;
    }

    public override bool IsRequiredIn(List<PluginWeb_Folder> folders, PluginWeb_File file)
    {
        return false;
    }

    public override bool IsAvailable(UploadCoordinator a)
    {
        // Availability depends only on the native file count, not on whether any drawings are
        // present.
        return a.GetDocuments().GetNativeFiles().Count > 0;
    }

    #endregion

    #region 特殊邏輯

    public override void ApplyToFiles(UploadCoordinator a, List<PluginWeb_File> b)
    {
        foreach (var file in b)
        {
            var prop = FindPropertyFor(file);
            if (prop == null) { continue; }

            DrawingFile drawing = a.GetDocuments().FindDrawingFile(file.NativeFileGuid);
            // A missing drawing is only logged, and TextValue is then set to null instead of the
            // file being skipped.
            Logger.WarnIfNull(drawing, string.Concat(StringResolver.Resolve(539570696), file.NativeCadName));

            prop.TextValue = drawing?.Category;
        }
    }

    protected override bool TrySetValue(UploadCoordinator a, PluginWeb_File b, PluginWeb_Property c, object d, ref string e)
    {
        // While IsEditableFor returns false unconditionally, this branch always returns, so the
        // assignment below is not reached. The error replaces e rather than appending to it.
        if (!IsEditableFor(a, b, out string editError))
        {
            e = string.Concat(StringResolver.Resolve(539621254), b.NativeCadName, StringResolver.Resolve(539570614));
            return false;
        }

        c.TextValue = Convert.ToString(d);
        return true;
    }

    public override string GetValueText(PluginWeb_File a)
    {
        PluginWeb_Property prop = FindPropertyFor(a);
        // Returns an empty string when the property is absent; it can return null when
        // ApplyToFiles found no drawing.
        return prop == null ? string.Empty : prop.TextValue;
    }

    public override bool ValidateFiles(UploadCoordinator a, List<PluginWeb_File> b)
    {
        return true;
    }

    #endregion
}
