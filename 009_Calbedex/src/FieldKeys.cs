using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using CalbedexCore.Plugin.TestAutomation.Resources;

sealed class FieldKeys : BoxProperty
{
    private static readonly Identifier2 DefinitionId = Identifier2.SubDiscipline;

    public static string GetSubDisciplineLabel()
        => MessageCatalog.MessageTemplate167.Render();
    
    public override string GetPropertyName() => GetSubDisciplineLabel();

    public override Identifier2 GetPropertyDefinitionId() => DefinitionId;
    public override List<ModelType> GetRequiredForAssetTypes()
        => new() { ModelType.Drawing, ModelType.View };

    public override int GetMaxLength() => 100;

    public override int GetSortOrder() => 20;

    public override bool CanOverwrite => true;

    public override PropertyDataType PropertyType => PropertyDataType.Text;

    public override string GetPropertyGroup() => MessageCatalog.MessageTemplate160.Render();
    
    public override PluginWeb_Property CreateProperty()
    {
        var p = new PluginWeb_Property
        {
            PropertyName = GetPropertyName(),
            RequiredForAssetTypes = GetRequiredForAssetTypes(),
            PropertyDefinitionMasterID = GetPropertyDefinitionId(),
            PropertyType = PropertyType,
            TextValue = null,
            DropdownValue = null,
        };
        return p;
    }
    
    public static string GetSubDisciplineText(PluginWeb_File file)
    {
        var fileProperty = file?.GetPropertyIfExists(Identifier2.SubDiscipline);
        return fileProperty?.TextValue;
    }

    public override bool TryGetFileError(
        UploadPluginBase context,
        PluginWeb_File file,
        out string errorMessage)
    {
        errorMessage = string.Empty;
        return false;
    }

    public override bool IsFileAcceptedInFolders(
        List<PluginWeb_Folder> folders,
        PluginWeb_File file)
    {
        return false;
    }

    public override bool IsApplicable(UploadPluginBase context)
    {
        foreach (var file in context.UploadModel().Files)
        {
            var property = file.GetPropertyIfExists(GetPropertyDefinitionId());
            if (property == null) continue;
            if (!string.IsNullOrWhiteSpace(property.TextValue))
            {
                return true;
            }
        }

        return false;
    }

    public override void FillPropertyValues(
        UploadPluginBase context,
        List<PluginWeb_File> propertyChangeFiles)
    {
        var disciplineSelection = context.UploadModel().Configuration.GetDisciplineSelection();
        if (disciplineSelection == null) return;

        foreach (var f in propertyChangeFiles)
        {
            var property = GetValueProperty(f);
            if (property == null) continue;
            if (disciplineSelection.ConstantSubDiscipline)
            {
                property.TextValue = disciplineSelection.ConstantValueSubDiscipline;
            }
            else if (!string.IsNullOrWhiteSpace(disciplineSelection.SubDiscipline))
            {
                property.TextValue = context.FileStore()
                    .FindValueForSubDiscipline(f.NativeFileGuid, disciplineSelection.SubDiscipline);
            }
        }
    }

    protected override bool SetPropertyValue(
        UploadPluginBase context,
        PluginWeb_File file,
        PluginWeb_Property
            appProperty,
        object value,
        ref string errorMessage)
    {
        if (appProperty is null)
        {
            errorMessage = CalbedexCore.Plugin.TestAutomation.Resources.S
                .CalbedexCore_Common_Error_SetDrawingStateError2 + file.NativeCadName +
                           CalbedexCore.Plugin.TestAutomation.Resources.S
                               .CalbedexCore_Common_Error_SetDrawingStateError2End;
            return false;
        }

        appProperty.TextValue = Convert.ToString(value);
        return true;
    }

    public override string GetPropertyTextValueForFile(PluginWeb_File file)
    {
        var property = GetValueProperty(file);
        return property?.TextValue;
    }

    public override bool CanApplyToFolders(
        UploadPluginBase context,
        List<PluginWeb_File> files) => true;
}
