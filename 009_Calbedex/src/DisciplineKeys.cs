using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// The discipline column, twin of the sub-discipline column (FieldKeys): its values come from the
/// upload configuration's discipline selection, a constant or the named store value per file.
/// </summary>
sealed class DisciplineKeys : BoxProperty
{
    public static readonly int Discipline = (int)(long)Identifier2.Discipline;

    public static string GetDisciplineLabel() => MessageCatalog.MessageTemplate168.Render();

    public override string GetPropertyName() => MessageCatalog.MessageTemplate168.Render();

    public override Identifier2 GetMasterId() => Identifier2.Discipline;

    public override List<ModelType> GetRequiredForAssetTypes() => new() { ModelType.Drawing, ModelType.View };

    public override int GetColumnWidth() => 100;

    public override int GetSortPriority() => 20;

    public override bool CanSort() => true;

    public override PropertyDataType GetPropertyType() => PropertyDataType.Text;

    public override string GetNonEditableReason() => MessageCatalog.MessageTemplate160.Render();

    public override PluginWeb_Property CreatePropertyDefinition() => new PluginWeb_Property
    {
        PropertyName = GetPropertyName(),
        RequiredForAssetTypes = GetRequiredForAssetTypes(),
        PropertyDefinitionMasterID = GetMasterId(),
        PropertyType = GetPropertyType(),
        TextValue = null,
        DropdownValue = null,
    };

    public override bool CheckEditable(UploadPluginBase context, PluginWeb_File file, out string errorMessage)
    {
        errorMessage = string.Empty;
        return false;
    }

    public override bool IsRequired(List<PluginWeb_Folder> folders, PluginWeb_File file) => false;

    public override bool IsAvailable(UploadPluginBase context)
    {
        return context.UploadModel().Files.Exists(file => !string.IsNullOrWhiteSpace(file.GetPropertyIfExists(GetMasterId())?.TextValue));
    }

    public override void UpdateFiles(UploadPluginBase context, List<PluginWeb_File> propertyChangeFiles)
    {
        var disciplineSelection = context.UploadModel().Disciplines?.GetActiveSelection();
        if (disciplineSelection == null) return;

        foreach (var f in propertyChangeFiles)
        {
            var property = GetFileProperty(f);
            if (property == null) continue;
            if (disciplineSelection.ConstantDiscipline)
            {
                property.TextValue = disciplineSelection.ConstantValueDiscipline;
            }
            else if (!string.IsNullOrWhiteSpace(disciplineSelection.Discipline))
            {
                context.FileStore().GetValues(disciplineSelection.Discipline).TryGetValue(f.NativeFileGuid, out string value);
                property.TextValue = value;
            }
        }
    }

    protected override bool TrySetValue(UploadPluginBase context, PluginWeb_File file, PluginWeb_Property appProperty, object value, ref string errorMessage)
    {
        if (appProperty is null)
        {
            errorMessage = ResourceStringLoader.LookupString(1372559679) + file.NativeCadName + ResourceStringLoader.LookupString(1372577237);
            return false;
        }

        appProperty.TextValue = Convert.ToString(value);
        return true;
    }

    public override string GetDisplayValue(PluginWeb_File file) => GetFileProperty(file)?.TextValue;

    public override bool ValidateFiles(UploadPluginBase context, List<PluginWeb_File> files) => true;
}
