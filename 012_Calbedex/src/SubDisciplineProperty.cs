/*
 * Supplies a fixed SubDiscipline text property with definition id -993 for drawings and views,
 * parallel to DisciplineProperty. Its SortIndex of 20 places it after Discipline's 19.
 * ApplyDiscipline fills each uploaded file from the discipline selection's sub-discipline constant
 * or that file's value at the chosen hierarchy level. TrySetValue and the read methods store and
 * return plain text.
 */
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.Collections.Generic;


internal sealed class SubDisciplineProperty : PluginPropertyBase
{
  private static readonly int DefinitionId = -993;

  public override string PropertyName
  {
    get { return BuildPropertyName(); }
  }

  public static string BuildPropertyName()
  {
    return ResourceText.Get(StringTable.Get(-1556179220));
  }

  public override EntityId DefinitionMasterId
  {
    get { return (EntityId)(long)DefinitionId; }
  }

  public override List<AssetType> RequiredAssetTypes
  {
    get { return new List<AssetType> { AssetType.Drawing, AssetType.View }; }
  }

  public override int RelativePriority
  {
    get { return 100; }
  }

  public override int SortIndex
  {
    get { return 20; }
  }

  public override bool IsVisible
  {
    get { return true; }
  }

  public override PropertyTypeEnum PropertyType
  {
    get { return PropertyTypeEnum.Text; }
  }

  public override string Description
  {
    // Uses the same string-table entry as DisciplineProperty's description.
    get { return ResourceText.Get(StringTable.Get(-1556179873)); }
  }

  public override PluginWeb_Property CreatePluginWeb_Property()
  {
    // The new property starts with null text and no dropdown until ApplyDiscipline or TrySetValue
    // writes a value.
    PluginWeb_Property result = new PluginWeb_Property();
    result.PropertyName = PropertyName;
    result.RequiredForAssetTypes = AssetTypeConverter.ToRpc(RequiredAssetTypes);
    result.PropertyDefinitionMasterID = DefinitionMasterId;
    result.PropertyType = PropertyType;
    result.TextValue = null;
    result.DropdownValue = null;
    return result;
  }

  public static string GetTextValue(PluginWeb_File file)
  {
    // The literal -993 matches DefinitionId; a missing file, a missing property or null text all
    // return null.
    PluginWeb_Property obj = file?.GetPropertyIfExists((EntityId)(-993L));
    if (obj != null && obj.TextValue != null)
    {
      return obj.TextValue;
    }

    return null;
  }

  public override bool TryGetErrorMessage(UploadContext context, PluginWeb_File file, out string errorMessage)
  {
    // Returns false with an empty message for every file.
    errorMessage = string.Empty;
    return false;
  }

  public override bool IsRequiredForFolder(List<PluginWeb_Folder> foldersInProject, PluginWeb_File file)
  {
    return false;
  }

  public override bool HasAnyValue(UploadContext context)
  {
    // The scan covers every file in the upload context and stops at the first non-whitespace text.
    foreach (PluginWeb_File item in context.GetUploadData().AllFilesInCurrentUploadContext)
    {
      PluginWeb_Property propertyIfExists = item.GetPropertyIfExists(DefinitionMasterId);
      if (propertyIfExists != null && !string.IsNullOrWhiteSpace(propertyIfExists.TextValue))
      {
        return true;
      }
    }
    return false;
  }

  public override void ApplyDiscipline(UploadContext context, List<PluginWeb_File> filesToBeUploaded)
  {
    PluginWeb_DisciplineSelection disciplineSelection = context.GetUploadData().DropdownDetails.GetDisciplineSelection();
    if (disciplineSelection == null)
    {
      return;
    }

    foreach (PluginWeb_File file in filesToBeUploaded)
    {
      PluginWeb_Property fileProperty = GetFileProperty(file);
      if (fileProperty == null)
      {
        continue;
      }

      // ConstantSubDiscipline takes priority, and its value is assigned even when empty. A blank
      // SubDiscipline level with no constant leaves existing text unchanged.
      if (disciplineSelection.ConstantSubDiscipline)
      {
        fileProperty.TextValue = disciplineSelection.ConstantValueSubDiscipline;
      }
      else if (!string.IsNullOrWhiteSpace(disciplineSelection.SubDiscipline))
      {
        fileProperty.TextValue = context.GetProjectHierarchy().GetFileHierarchyValue(file.NativeFileGuid, disciplineSelection.SubDiscipline);
      }
    }
  }

  protected override bool TrySetValue(UploadContext context, PluginWeb_File file, PluginWeb_Property fileProperty, object value, ref string reason)
  {
    if (fileProperty == null)
    {
      // The message reads file.NativeCadName, so a null file is not expected here.
      reason = "Unable to set value to file: " + file.NativeCadName + StringTable.Get(-1556179862);
      return false;
    }

    fileProperty.TextValue = Convert.ToString(value);
    return true;
  }

  public override string GetDisplayValue(PluginWeb_File file)
  {
    // Reads through GetFileProperty rather than the static GetTextValue, returning null when the
    // file has no such property.
    return GetFileProperty(file)?.TextValue;
  }

  public override bool IsApplicable(UploadContext context, List<PluginWeb_File> files)
  {
    return true;
  }
}
