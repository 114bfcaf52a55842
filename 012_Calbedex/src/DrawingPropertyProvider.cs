/*
 * Defines an editable text property that applies only to drawing assets and fills it for each
 * uploaded file from the matching drawing sheet. CreateProperty builds an empty property record
 * that carries the name, master id, asset types and kind. AssignCadNames finds each file's record
 * through GetProperty, looks up the drawing by the file's native GUID and copies a value from it.
 * ReadTextValue reads that value back. HasFiles and AssignCadNames both take their drawing sheets
 * from the upload context.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class DrawingPropertyProvider : PropertyProviderBase
{
    /// <summary>
    /// The name goes through the localizer on every read, so it follows the current language.
    /// </summary>
    public override string PropertyName => Localizer.kdt(StringTable.gfn(-1738785507));

    public override EntityId PropertyDefinitionMasterId => (EntityId)(-992L);

    /// <summary>
    /// Each read builds a new list, so a caller that changes the returned list does not affect
    /// later reads.
    /// </summary>
    public override List<AssetType> RequiredAssetTypes => new List<AssetType> { AssetType.Drawing };

    public override int DisplayOrder => 100;

    public override int Width => 15;

    public override bool IsEditable => true;

    public override PropertyKind PropertyType => PropertyKind.Text;

    /// <summary>
    /// The current default value's string form is put into the localized text, and this is
    /// recomputed on every read.
    /// </summary>
    public override string DisplayText => Localizer.kdt(StringTable.gfn(-1738744889), DefaultValueFactory.GetCurrent().ToString());

    public override PluginWeb_Property CreateProperty()
    {
        var web_Property = new PluginWeb_Property();
        web_Property.PropertyName = PropertyName;
        web_Property.RequiredForAssetTypes = RequiredAssetTypes;
        web_Property.PropertyDefinitionMasterID = PropertyDefinitionMasterId;
        web_Property.PropertyType = PropertyType;
        // Both values start as null and are filled in later by AssignCadNames or TryApplyValue.
        web_Property.TextValue = null;
        web_Property.DropdownValue = null;

        return web_Property;
    }

    public override bool TryValidate(UploadContext projectUpload, PluginWeb_File pluginWebFile, out string errorString)
    {
        errorString = string.Empty;
        return false;
    }

    public override bool ShouldSkipFolder(List<PluginWeb_Folder> allFoldersCt, PluginWeb_File pluginWebFile)
    {
        return false;
    }

    public override bool HasFiles(UploadContext uploadSettings)
    {
        // This is true only when the context holds at least one drawing sheet.
        return uploadSettings.GetDrawingSheets().GetAll().Count > 0;
    }

    public override void AssignCadNames(UploadContext uploadSettings, List<PluginWeb_File> pluginWebDrawings)
    {
        foreach (var pluginWebFile in pluginWebDrawings)
        {
            // Find the PluginWeb_Property object
            var pluginWeb_Property = GetProperty(pluginWebFile);

            // Files that carry no instance of this property are skipped and left unchanged.
            if (pluginWeb_Property is null) continue;

            DrawingFile drawing = uploadSettings.GetDrawingSheets().FindByFileGuid(pluginWebFile.NativeFileGuid);
            // A drawing that can't be found is logged with the file's CAD name and is not treated
            // as an error.
            Logger.WarnIfNull(drawing, StringTable.gfn(-1738744845) + pluginWebFile.NativeCadName);

            // When no drawing matches, the value is overwritten with null instead of keeping what
            // was there before.
            pluginWeb_Property.TextValue = drawing?.vhh;
        }
    }

    protected override bool TryApplyValue(UploadContext project, PluginWeb_File webFile, PluginWeb_Property property, object value, ref string validationError)
    {
        if (TryValidate(project, webFile, out var errorMessage) == false)
        {
            validationError = StringTable.gfn(-1738761059) + webFile.NativeCadName + StringTable.gfn(-1738745023);
            return false;
        }

        // Convert.ToString turns a null value into an empty string.
        property.TextValue = Convert.ToString(value);

        return true;
    }

    public override string ReadTextValue(PluginWeb_File webFile)
    {
        var pluginWeb_Property = GetProperty(webFile);
        // A missing property gives an empty string, but a property whose TextValue is still null
        // returns null.
        return pluginWeb_Property != null ? pluginWeb_Property.TextValue : string.Empty;
    }

    public override bool SupportsFolder(UploadContext uploadSettings, List<PluginWeb_File> objProjectUploadWebFiles)
    {
        return true;
    }
}
