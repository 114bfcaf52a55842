/*
 * Supplies a fixed Discipline text property with definition id -994 for drawings and views, built
 * without a backing CAD_BoxProperty. ApplyDiscipline fills each uploaded file's value from the
 * upload's discipline selection. It takes either a constant or that file's value at the chosen
 * hierarchy level. TrySetValue stores any single value as text, and HasAnyValue, GetTextValue and
 * GetDisplayValue read that stored text back.
 */
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.Collections.Generic;


internal sealed class DisciplineProperty : PluginPropertyBase
{
  private static readonly int DefinitionId = -994;

  public static string BuildPropertyName()
  {
    return ResourceText.GetWithFallback(StringTable.Get(-1556179957), StringTable.Get(-1556179922), Array.Empty<object>());
  }

  public override string PropertyName
  {
    get { return BuildPropertyName(); }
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
    get { return 19; }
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
    get { return ResourceText.Get(StringTable.Get(-1556179873)); }
  }

  public override PluginWeb_Property CreatePluginWeb_Property()
  {
    // The new property starts with null text and no dropdown, so it holds a value only after
    // ApplyDiscipline or TrySetValue writes one.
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
    // The literal -994 matches DefinitionId; a missing file, a missing property or null text all
    // yield null.
    PluginWeb_Property obj = file?.GetPropertyIfExists((EntityId)(-994L));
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
    // Returns true as soon as any file in the whole upload context, not just the files being
    // uploaded, has non-whitespace text for this property.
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

      // A constant selection wins even when its value is empty. Otherwise a blank Discipline level
      // leaves the file's current text untouched.
      if (disciplineSelection.ConstantDiscipline)
      {
        fileProperty.TextValue = disciplineSelection.ConstantValueDiscipline;
      }
      else if (!string.IsNullOrWhiteSpace(disciplineSelection.Discipline))
      {
        fileProperty.TextValue = context.GetProjectHierarchy().GetFileHierarchyValue(file.NativeFileGuid, disciplineSelection.Discipline);
      }
    }
  }

  protected override bool TrySetValue(UploadContext context, PluginWeb_File file, PluginWeb_Property fileProperty, object value, ref string reason)
  {
    if (fileProperty == null)
    {
      // The message reads file.NativeCadName, so this path expects a non-null file.
      reason = "Unable to set value to file: " + file.NativeCadName + StringTable.Get(-1556179862);
      return false;
    }

    fileProperty.TextValue = Convert.ToString(value);
    return true;
  }

  public override string GetDisplayValue(PluginWeb_File file)
  {
    return GetTextValue(file);
  }

  public override bool IsApplicable(UploadContext context, List<PluginWeb_File> files)
  {
    return true;
  }
}
