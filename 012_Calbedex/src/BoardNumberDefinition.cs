/*
 * Defines the drawing-only text property whose value is the sheet number of the drawing sheet
 * matching each file. It applies only when the upload context holds drawing sheets, and
 * AssignPropertyValues fills it by looking up each file's sheet by NativeFileGuid.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class BoardNumberDefinition : PluginPropertyBase
{
    public override string GetPropertyName() => ResourceText.Get(StringTable.Get(-1556206053));
    public override EntityId GetDefinitionMasterId() => (EntityId) (-992L);

    public override List<AssetType> GetRequiredForAssetTypes() => new List<AssetType>
    {
        AssetType.Drawing
    };

    public override int GetMaxLength() => 100;
    public override int GetMaxValue() => 15;
    public override bool IsVisible() => true;
    public override PropertyTypeEnum GetPropertyType() => PropertyTypeEnum.Text;

    public override string GetDescription()
    {
        var current = ConfigFactory.GetCurrent();
        // The description text is formatted with the current configuration's string form as its
        // argument.
        return ResourceText.Get(StringTable.Get(-1556179833), current.ToString());
    }

    public override PluginWeb_Property InitPropertyForFirstTimeCreation()
    {
        var property = new PluginWeb_Property();

        property.PropertyName = GetPropertyName();
        property.RequiredForAssetTypes = AssetTypeConverter.ToRpcAssetTypes(GetRequiredForAssetTypes());
        property.PropertyDefinitionMasterID = GetDefinitionMasterId();

        property.PropertyType = GetPropertyType();
        // wird mit den tatsächlichen Werten überschrieben
        property.TextValue = null;
        property.DropdownValue = null;

        return property;
    }

    public override bool TryGetFileValue(UploadContext context, PluginWeb_File file, out string error)
    {
        error = string.Empty;
        return false;
    }

    public override bool IsFolderApplicable(List<PluginWeb_Folder> folders, PluginWeb_File file) => false;

    /// <summary>
    /// Every sheet in the context is counted, so a single sheet is enough for the property to
    /// apply.
    /// </summary>
    public override bool CanApply(UploadContext context) => context.GetDrawingSheets().GetAll().Count > 0;

    public override void AssignPropertyValues(UploadContext context, List<PluginWeb_File> files)
    {
        foreach (var file in files)
        {
            var boardNumberProp = GetProperty(file);

            if (boardNumberProp == null)
                continue;

            // A file whose guid matches no sheet gets a warning naming its NativeCadName. Its
            // TextValue then becomes null through the null-conditional read below, and the loop
            // continues.
            var sheet = context.GetDrawingSheets().FindByFileGuid(file.NativeFileGuid);

            Logger.WarnIfNull(sheet, string.Concat(StringTable.Get(-1556179757), file.NativeCadName));

            boardNumberProp.TextValue = sheet?.SheetNumber;
        }
    }

    protected override bool TrySetPropertyValue(UploadContext context, PluginWeb_File file, PluginWeb_Property property, object value, ref string error)
    {
        // Setting succeeds only when TryGetFileValue returns true. Otherwise the error wraps the
        // file's NativeCadName between two table strings, and the property keeps its value.
        if (!TryGetFileValue(context, file, out _))
        {
            error = string.Concat(StringTable.Get(-1556197039), file.NativeCadName, StringTable.Get(-1556179199));
            return false;
        }

        property.TextValue = Convert.ToString(value);
        return true;
    }

    public override string GetFileValue(PluginWeb_File file)
    {
        var property = GetProperty(file);
        // A file without this property reads as an empty string, not null.
        return property != null ? property.TextValue : string.Empty;
    }

    public override bool ValidateFiles(UploadContext context, List<PluginWeb_File> files) => true;
}
