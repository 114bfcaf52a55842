using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Upload.Dialog.Components.FileMapping;
using Calbedex.Plugins.Core.Upload.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class FileMappingProvider : BoxProperty
{
    /// <summary>
    /// Negative id used as the property definition id; it also keys every lookup of this property
    /// on a file.
    /// </summary>
    private const long ActiveViewPropertyId = -997;

    /// <summary>
    /// Creates the entry that stands for no value.
    /// </summary>
    private static PluginEntry CreateNoneEntry()
    {
        var t = new PluginEntry { Name = MessageCatalog.MessageTemplate151.Render(), Guid = String.Empty };
        t.SetLabel(1874084245.ToString());
        return t;
    }

    /// <summary>
    /// Get the display name of the property.
    /// </summary>
    /// <returns>Name of property.</returns>
    public override string GetPropertyName()
    {
        return MessageCatalog.MessageTemplate152.Render();
    }

    /// <summary>
    /// Get the Id of the property definition. This should be a Dropdown.
    /// </summary>
    /// <returns>Definition id for the property.</returns>
    public override Identifier2 GetMasterId()
    {
        return ActiveViewPropertyId;
    }

    /// <summary>
    ///     Gets the asset types the property is required for.
    /// </summary>
    public override List<ModelType> GetRequiredForAssetTypes()
    {
        return new List<ModelType>()
        {
            ModelType.Model,
            ModelType.IFC,
            ModelType.Drawing
        };
    }

    /// <summary>
    /// Get the column width.
    /// </summary>
    public override int GetColumnWidth()
    {
        return 150;
    }

    /// <summary>
    /// Get the priority of the property.
    /// </summary>
    public override int GetSortPriority()
    {
        return 10;
    }

    /// <summary>
    ///     Get whether the column can be sorted.
    /// </summary>
    public override bool CanSort()
    {
        return true;
    }

    /// <summary>
    ///     Get the dialog behaviour.
    /// </summary>
    public override PropertyDataType GetPropertyType()
    {
        return PropertyDataType.List;
    }

    /// <summary>
    ///     Default Property Value of the Property
    /// </summary>
    public override PluginWeb_Property CreatePropertyDefinition()
    {
        var property = new PluginWeb_Property
        {
            PropertyName = GetPropertyName(),
            RequiredForAssetTypes = GetRequiredForAssetTypes(),
            PropertyDefinitionMasterID = GetMasterId(),
            PropertyType = GetPropertyType(),
            DropdownValue = null,
            TextValue = null
        };
        return property;
    }

    public override bool CheckEditable(UploadPluginBase uiContext, PluginWeb_File file, out string errorMessage)
    {
        errorMessage = string.Empty;

        return true;
    }

    /// <summary>
    ///     Get whether the file requires the property.
    /// </summary>
    /// <param name="folders">Selection of folders.</param>
    /// <param name="file">File to check.</param>
    /// <returns>True if the file requires the property, False if not.</returns>
    public override bool IsRequired(List<PluginWeb_Folder> folders, PluginWeb_File file)
    {
        // Only files for which IsModel holds are eligible; a null file is not.
        if (file != null && file.IsModel())
        {
            return true;
        }
        return false;
    }

    public override bool IsAvailable(UploadPluginBase uiContext)
    {
        return true;
    }

    public static bool HasNoneDropdownValue(PluginWeb_File file)
    {
        // The key compared here is the hash of a freshly built none entry, the same key
        // SetPropertyDropdownDefaultValue gives the none entry it adds, so this only matches if
        // PluginEntry hashes equal for equal contents across calls.
        return GetSelectedEntry(file)?.Key == CreateNoneEntry().GetHashCode().ToString();
    }

    public static string GetSelectedDisplayValue(PluginWeb_File file)
    {
        PluginWeb_Property prop = file?.GetPropertyIfExists(ActiveViewPropertyId);
        if (prop != null)
        {
            if (prop.DropdownValue != null)
            {
                return prop.DropdownValue.SelectedEntry?.DisplayValue;
            }
        }
        return null;
    }

    public static string GetSelectedEntryId(PluginWeb_File file)
    {
        PluginWeb_Property prop = file?.GetPropertyIfExists(ActiveViewPropertyId);
        if (prop != null)
        {
            if (prop.DropdownValue != null)
            {
                return prop.DropdownValue.SelectedEntry?.Id;
            }
        }
        return null;
    }

    public static BoxPropertyDropdownEntry GetSelectedEntry(PluginWeb_File file)
    {
        PluginWeb_Property prop = file?.GetPropertyIfExists(ActiveViewPropertyId);
        if (prop != null)
        {
            return prop.DropdownValue?.SelectedEntry;
        }
        return null;
    }

    /// <summary>
    /// Sets the property value of each file from its source model, its folder or the drawing.
    /// </summary>
    /// <param name="uiContext">The context of the inteface.</param>
    /// <param name="files">The files the changes need to be made to.</param>
    public override void UpdateFiles(UploadPluginBase uiContext, List<PluginWeb_File> files)
    {
        foreach (var file in files)
        {
            var file2 = file;
            // A file without this property is skipped and keeps no dropdown value; it is also not
            // reported by the warning below.
            var propertyValue = GetFileProperty(file2);

            if (propertyValue == null)
                continue;

            if (file2.FileAssetType == ModelType.Model)
            {
                // A null result here is passed to RequireNotNull; SetBuildingPropertyValue would
                // fail on it anyway when it reads the entries.
                PluginConfig BfFile = uiContext.GetImportResult().FindRecord(file2.NativeFileGuid);
                ArgumentGuard.RequireNotNull(BfFile, "BfFile typically not null", string.Empty);

                SetBuildingPropertyValue(propertyValue, BfFile, GetFolderNameFromBuildingModel(GetFolderForModel(uiContext, file2)));
            }
            else if (file2.FileAssetType == ModelType.IFC)
            {
                // An exported model file takes its value from the first native model in the upload
                // list, not from a model tied to this export, so with several models in one upload
                // every export gets the first model's value.
                var parentFile = uiContext.UploadModel().Files.Find(x => x.FileAssetType == ModelType.Model);
                if (parentFile != null)
                {
                    PluginConfig BFfile = uiContext.GetImportResult().FindRecord(parentFile.NativeFileGuid);

                    ArgumentGuard.RequireNotNull(BFfile, "BfFile typically not null", string.Empty);

                    SetBuildingPropertyValue(propertyValue, BFfile, GetFolderNameFromBuildingModel(GetFolderForModel(uiContext, parentFile)));
                }
                else
                {
                    FileLogger.Debug($"No matching revit model could be found in list of Files to edit, file {file2.NativeCadName} will not be updated", null);
                }
            }
            else if (file2.FileAssetType == ModelType.Drawing)
            {
                ProjectInfo DrawingFile = uiContext.GetImportResult().FindRow(file2.NativeFileGuid);
                ArgumentGuard.RequireNotNull(DrawingFile, "DrawingFile typically not null", string.Empty);

                RecordSummary folderForDrawing = GetFolderForDrawing(uiContext, file2);
                string folderName = folderForDrawing != null ? UploadConfiguration.TrimAfterMarker(folderForDrawing.GetCategory()) : null;

                SetSourcePropertyValue(propertyValue, DrawingFile, folderName);
            }

            // Model and exported files always get a dropdown set when their data is found, so this
            // mainly reports drawings whose source data was missing and exported files with no
            // model in the list.
            if (propertyValue.DropdownValue == null)
            {
                FileLogger.Warn($"No value could be found for file {file2.NativeCadName}, either in the source model or in the folder path", null);
            }
        }
    }

    private static ProjectInfoRecord GetFolderForModel(UploadPluginBase uiContext, PluginWeb_File modelFile)
    {
        // New and overwritten files have no linked folder yet, so they fall back to the stored or
        // default value.
        if (modelFile == null || IsNewOrOverwrite(modelFile))
            return null;

        // A match on the external id wins; only when none is found is the folder looked up by
        // source model or native file id.
        if (!string.IsNullOrEmpty(modelFile.BuildingModelExternalId))
        {
            var modelSource = uiContext.UploadModel().GetRows().FirstOrDefault(u => u.GetTitle() == modelFile.BuildingModelExternalId);
            if (modelSource != null)
                return modelSource;
        }

        return uiContext.UploadModel().GetRows().FirstOrDefault(u => u.GetLocation() == modelFile.SourceModelGuid || u.GetLocation() == modelFile.NativeFileGuid);
    }


    private static RecordSummary GetFolderForDrawing(UploadPluginBase uiContext, PluginWeb_File drawingFile)
    {
        if (drawingFile == null || IsNewOrOverwrite(drawingFile))
            return null;

        if (!string.IsNullOrEmpty(drawingFile.DrawingExternalId))
        {
            var drawingSource = uiContext.UploadModel().GetChanges().FirstOrDefault(u => u.GetSecondaryCode() == drawingFile.DrawingExternalId);
            if (drawingSource != null)
                return drawingSource;
        }

        // A drawing whose external id found no source is only matched by location when its mapping
        // state is the default one; any other state gets no folder.
        if (drawingFile.FileMappingState != default(FileMappingState))
        {
            return null;
        }

        return uiContext.UploadModel().GetChanges().FirstOrDefault(u => u.GetLocation() == drawingFile.NativeFileGuid);
    }

    private static bool IsNewOrOverwrite(PluginWeb_File file)
    {
        if (file.FileMappingState == FileMappingState.New
            || file.FileMappingState == FileMappingState.Overwrite)
        {
            return true;
        }
        return false;
    }

    private static string GetFolderNameFromBuildingModel(ProjectInfoRecord folder)
    {
        if (folder == null)
            return null;

        return UploadConfiguration.TrimAfterMarker(folder.GetCategory());
    }

    /// <summary>
    ///     Set the value of a model file from its folder, from the value stored in the model or from the first entry.
    /// </summary>
    private void SetBuildingPropertyValue(PluginWeb_Property property, PluginConfig file, string folderName)
    {
        var propertyValue = BoxDropdownBuilder.CreateDropdownFromData<PluginData>(file.GetEntries());
        // The builder's own selection is cleared so that the order below alone decides it: folder
        // first, then the enabled entry stored in the model, then the first entry.
        propertyValue.SelectedEntry = null;

        // Only the first enabled entry counts as the value stored in the model; when none is
        // enabled the fallback is the first dropdown entry, or null for an empty list.
        var mainValueCorrect = file.GetEntries().Find(u => u.GetEnabled());
        var setFileValue = propertyValue.Entries.Find(u => u.Id == mainValueCorrect?.Guid);
        if (setFileValue != null)
        {
            // Marks the stored entry by setting its details to the property name.
            setFileValue.Details = GetPropertyName();
        }

        if (!String.IsNullOrEmpty(folderName))
        {
            // The folder name is compared with the entry id, not with its display text, and must
            // match exactly after the text past the marker is trimmed.
            var tryFromFolder = propertyValue.Entries.Find(u => u.Id == folderName);
            if (tryFromFolder != null)
            {
                propertyValue.SelectedEntry = tryFromFolder;
            }
        }

        if (propertyValue.SelectedEntry == null)
        {
            if (setFileValue != null)
            {
                propertyValue.SelectedEntry = setFileValue;
            }
            else
            {
                propertyValue.SelectedEntry = propertyValue.Entries.Count > 0 ? propertyValue.Entries[0] : null;
            }
        }

        property.DropdownValue = propertyValue;
        property.TextValue = propertyValue.SelectedEntry?.DisplayValue;
    }



    /// <summary>
    ///     Set the value of a drawing file from its folder or from the first entry.
    /// </summary>
    private void SetSourcePropertyValue(PluginWeb_Property property, ProjectInfo file, string folderName)
    {

        // file was not found or we failed to read the file
        if (file?.GetItems() == null)
        {
            // The log message shows the type name of ProjectInfo, not the drawing's own name.
            FileLogger.Error(string.Format("Tried setting value of property {0} for drawing file {1} but the tekla file or the calbedex property value wasn't found", property.PropertyName, typeof(ProjectInfo)), null);
            return;

        }

        if (property == null)
        {
            FileLogger.Error("Unable to find a value for this property, please contact your service desk", null);
            return;
        }
        // update the dropdown value.
        var propertyValue = BoxDropdownBuilder.CreateDropdownFromData<PluginEntry>(file.GetItems());

        // The none entry is added before the folder match, so for a drawing with no folder and no
        // own items it is what the first-entry fallback picks.
        SetPropertyDropdownDefaultValue(propertyValue);

        // An empty folder name is still searched for here, unlike the model path which skips empty
        // names.
        if (folderName != null)
        {
            var valueMatch = propertyValue.Entries.Find(key => key?.Id == folderName);
            if (valueMatch != null)
            {
                propertyValue.SelectedEntry = valueMatch;
            }
            else
            {
                FileLogger.Warn($"Tried assigning value of {file.Name} to property, but couldn't find any match for the id {folderName} in the dropdown values", null);
            }
        }

        // if none is yet selected
        if (propertyValue.SelectedEntry == null)
        {
            propertyValue.SelectedEntry = propertyValue.Entries.Count > 0 ? propertyValue.Entries[0] : null;
        }
        // Entries with an empty id, such as the none entry whose id is an empty string, are shown
        // in a subtle font.
        property.IsFontSubtle = String.IsNullOrEmpty(propertyValue.SelectedEntry?.Id);
        property.DropdownValue = propertyValue;
        // Drawings get an empty text value when nothing is selected, while model files get null.
        property.TextValue = propertyValue.SelectedEntry?.DisplayValue ?? string.Empty;
    }

    /// <summary>
    ///     Adds the default dropdown entry of the source property, in case it isn't found in our source model object.
    /// </summary>
    private static void SetPropertyDropdownDefaultValue(BoxPropertyDropdown propertyDropdown)
    {
        // CreateNoneEntry is called three times, so key, name and id come from separate instances;
        // the key must be computed the same way as in HasNoneDropdownValue or the none entry will
        // not be recognised.
        BoxDropdownBuilder.AddEntry(propertyDropdown, CreateNoneEntry().GetHashCode().ToString(), CreateNoneEntry().Name, null, CreateNoneEntry().Guid);
    }

    /// <summary>
    ///     When the value is set to a new value from the user.
    /// </summary>
    protected override bool TrySetValue(UploadPluginBase UIContext, PluginWeb_File file, PluginWeb_Property editedProperty, object newValue, ref string errorMessage)
    {
        var ret = false;
        if (editedProperty != null)
        {
            var ddValToSet = Convert.ToString(newValue);
            // The new value is matched on the entry key, not the id or display text; a value with
            // no matching key is rejected without an error message.
            var entryToUse = editedProperty.DropdownValue?.Entries?.Find(e => e.Key == ddValToSet);

            // Invalid choice
            if (entryToUse == null)
                return false;

            // Keeps the subtle font in step with the chosen entry the same way as when the value
            // is filled in automatically.
            editedProperty.IsFontSubtle = string.IsNullOrEmpty(entryToUse.Id);
            editedProperty.DropdownValue.SelectedEntry = entryToUse;
            editedProperty.TextValue = entryToUse.DisplayValue;
            ret = true;
        }
        else
        {
            // Appended rather than assigned, so messages from several files build up in one
            // string.
            errorMessage += $"An error occurred while attempting to edit property on file {file.NativeCadName}.\r\n Please contact your Calbedex Build administrator for more details.\r\n";
        }

        return ret;
    }

    /// <summary>
    ///     Gets the displayed value of the property for a file.
    /// </summary>
    public override string GetDisplayValue(PluginWeb_File file)
    {
        return GetSelectedDisplayValue(file);
    }

    public override bool ValidateFiles(UploadPluginBase uiContext, List<PluginWeb_File> files)
    {
        return true;
    }

    /// <summary>
    ///     Validates the value of the property for a file.
    /// </summary>
    public override bool TryValidateValue(PluginWeb_File file, PluginWeb_Property property, out string errorMessage)
    {

        // Only the message is replaced on failure; the pass or fail result comes from the base
        // class.
        bool ret = base.TryValidateValue(file, property, out errorMessage);
        if (!ret)
        {
            errorMessage = MessageCatalog.MessageTemplate153.Render();
        }
        return ret;
    }
}
