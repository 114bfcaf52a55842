/*
 * Describes a read-only text column for sub-discipline on drawings and views, filled from the
 * upload model's active discipline selection. UpdateFiles copies either a constant value or a
 * per-file value that the file store keys by each file's native GUID. IsAvailable shows the column
 * only when some file already holds a non-blank value. CheckEditable refuses edits, and
 * GetNonEditableReason supplies the explanation, so values normally arrive through UpdateFiles or
 * TrySetValue.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

sealed class FieldKeys : BoxProperty
{
    private static readonly Identifier2 DefinitionId = Identifier2.SubDiscipline;

    /// <summary>
    /// Exposes the enum's numeric value as an int by converting through long first.
    /// </summary>
    public static readonly int SubDiscipline = (int)(long)DefinitionId;

    public static string GetSubDisciplineLabel()
        => MessageCatalog.MessageTemplate167.Render();
    
    public override string GetPropertyName() => GetSubDisciplineLabel();

    public override Identifier2 GetMasterId() => DefinitionId;
    public override List<ModelType> GetRequiredForAssetTypes()
        => new() { ModelType.Drawing, ModelType.View };

    public override int GetColumnWidth() => 100;

    public override int GetSortPriority() => 20;

    public override bool CanSort() => true;

    public override PropertyDataType GetPropertyType() => PropertyDataType.Text;

    public override string GetNonEditableReason() => MessageCatalog.MessageTemplate160.Render();
    
    public override PluginWeb_Property CreatePropertyDefinition()
    {
        var p = new PluginWeb_Property
        {
            PropertyName = GetPropertyName(),
            RequiredForAssetTypes = GetRequiredForAssetTypes(),
            PropertyDefinitionMasterID = GetMasterId(),
            PropertyType = GetPropertyType(),
            TextValue = null,
            DropdownValue = null,
        };
        return p;
    }
    
    public static string GetSubDisciplineText(PluginWeb_File file)
    {
        // A null file, or a file without this property, yields null rather than an exception.
        var fileProperty = file?.GetPropertyIfExists(Identifier2.SubDiscipline);
        return fileProperty?.TextValue;
    }

    public override bool CheckEditable(
        UploadPluginBase context,
        PluginWeb_File file,
        out string errorMessage)
    {
        // Editing is always refused, and the error message is left empty.
        errorMessage = string.Empty;
        return false;
    }

    public override bool IsRequired(
        List<PluginWeb_Folder> folders,
        PluginWeb_File file)
    {
        return false;
    }

    public override bool IsAvailable(UploadPluginBase context)
    {
        // Returns true at the first file whose property has non-blank text. An empty file list, or
        // files lacking the property, give false.
        foreach (var file in context.UploadModel().Files)
        {
            var property = file.GetPropertyIfExists(GetMasterId());
            if (property == null) continue;
            if (!string.IsNullOrWhiteSpace(property.TextValue))
            {
                return true;
            }
        }

        return false;
    }

    public override void UpdateFiles(
        UploadPluginBase context,
        List<PluginWeb_File> propertyChangeFiles)
    {
        var disciplineSelection = context.UploadModel().Disciplines?.GetActiveSelection();
        // With no Disciplines object or no active selection, no file is touched.
        if (disciplineSelection == null) return;

        foreach (var f in propertyChangeFiles)
        {
            var property = GetFileProperty(f);
            if (property == null) continue;
            // A constant sub-discipline takes precedence over the per-file source.
            if (disciplineSelection.ConstantSubDiscipline)
            {
                property.TextValue = disciplineSelection.ConstantValueSubDiscipline;
            }
            else if (!string.IsNullOrWhiteSpace(disciplineSelection.SubDiscipline))
            {
                // When the file's GUID is missing from the store, TryGetValue leaves value null,
                // so the property is cleared. A blank source name with no constant leaves the
                // property unchanged.
                context.FileStore().GetValues(disciplineSelection.SubDiscipline).TryGetValue(f.NativeFileGuid, out string value);
                property.TextValue = value;
            }
        }
    }

    protected override bool TrySetValue(
        UploadPluginBase context,
        PluginWeb_File file,
        PluginWeb_Property
            appProperty,
        object value,
        ref string errorMessage)
    {
        if (appProperty is null)
        {
            // Builds the message from two looked-up resource strings placed around the file's CAD
            // name.
            errorMessage = ResourceStringLoader.LookupString(1372559679) + file.NativeCadName + ResourceStringLoader.LookupString(1372577237);
            return false;
        }

        // Convert.ToString turns a null value into an empty string.
        appProperty.TextValue = Convert.ToString(value);
        return true;
    }

    public override string GetDisplayValue(PluginWeb_File file)
    {
        var property = GetFileProperty(file);
        return property?.TextValue;
    }

    public override bool ValidateFiles(
        UploadPluginBase context,
        List<PluginWeb_File> files) => true;
}
