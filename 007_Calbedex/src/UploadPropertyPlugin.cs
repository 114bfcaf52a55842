/*
 * Supplies a read-only text column for drawing and view files during upload, filled from linked
 * items that stand for levels. SetPropertyOnDrawings builds a level mapping from the active
 * document and caches its levels. It fills the shared items list once, then maps each drawing's
 * levels and writes the matching item's label, hint or locked text. TrySetPropertyValue shows one
 * item chosen by Guid, and OnDependencyChanged turns a change in the CAD file property into such a
 * value. Both lookups read the items list that SetPropertyOnDrawings or SetItems fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.Dialog.Properties;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class UploadPropertyPlugin : PluginPropertyHandler
{
    /// <summary>
    /// A random Guid string made once per process. OnDependencyChanged passes it for the default
    /// dropdown entry, and TrySetPropertyValue then clears the value as it would for an empty one.
    /// </summary>
    private static readonly string placeholderGuid = Guid.NewGuid().ToString();

    private readonly string propertyName;
    private readonly string hintText;
    private readonly string missingText;
    /// <summary>
    /// Filled only when it is null or empty. Later calls reuse it, so levels added to the upload
    /// model afterwards are not picked up.
    /// </summary>
    private List<LinkedItem> items;

    public UploadPropertyPlugin()
    {
        propertyName = MessageFactory.ActiveViewPropertyName.GetText();
        hintText = MessageFactory.ViewNotCurrentlyAvailable.GetText();
        missingText = MessageFactory.ViewNotFound.GetText();
    }

    public override string GetHandlerName()
    {
        return propertyName;
    }

    public override EntityId GetDefinitionId()
    {
        return EntityId.ActiveViewPropertyDefinition;
    }

    public override List<ViewFileType> GetAssetTypes()
    {
        return new List<ViewFileType>
            {
                ViewFileType.Drawing,
                ViewFileType.View
            };
    }

    public override int GetColumnWidth()
    {
        return 125;
    }

    public override int GetSortPriority()
    {
        return 11;
    }

    public override bool CanSort()
    {
        return true;
    }

    public override FieldType GetDataKind()
    {
        return FieldType.Text;
    }

    public List<LinkedItem> GetItems()
    {
        return items;
    }

    public void SetItems(List<LinkedItem> value)
    {
        items = value;
    }

    public override string GetNonEditableReason()
    {
        return MessageFactory.ActiveViewDescription.GetText();
    }

    /// <summary>
    /// Text, dropdown and hint start as null and are filled per file later.
    /// </summary>
    public override PluginWeb_Property CreateProperty()
    {
        PluginWeb_Property property = new PluginWeb_Property();
        property.PropertyName = GetHandlerName();
        property.RequiredForAssetTypes = GetAssetTypes();
        property.PropertyDefinitionMasterID = GetDefinitionId();
        property.PropertyType = GetDataKind();
        property.TextValue = null;
        property.DropdownValue = null;
        property.AdditionalText = null;
        return property;
    }

    /// <summary>
    /// Never editable and gives no message; GetNonEditableReason supplies the explanation instead.
    /// </summary>
    public override bool CheckEditable(UploadControllerBase controller, PluginWeb_File file, out string outputMessage)
    {
        outputMessage = string.Empty;
        return false;
    }

    public override bool PropertyValueShouldBeSetOnFolder(List<PluginWeb_Folder> parentFolders, PluginWeb_File file)
    {
        return false;
    }

    public override bool IsAvailable(UploadControllerBase controller)
    {
        return true;
    }

    public override List<CustomPropertyId> GetCustomPropertyIds()
    {
        return new List<CustomPropertyId>
            {
                CustomPropertyId.ActiveViewPropertyId
            };
    }

    public override void SetPropertyOnDrawings(UploadControllerBase controller, List<PluginWeb_File> drawingFilesToUpload)
    {
        LevelMappingItem mapping = ReportHelpers.BuildUploadResult(
            controller.GetSession().GetUiData().GetActiveDocument(),
            controller.GetSession2());

        // The mapping's levels are cached before any file is mapped.
        LevelMappingService.CacheEntries(mapping.GetLevels());

        if (EnumHelpers.IsNullOrEmpty(GetItems()))
        {
            List<LevelInfo2> levels = controller.GetUploadModel().GetLevels();
            SetItems(levels.Select(level => new LinkedItem(level)).ToList());
        }

        foreach (PluginWeb_File drawingFile in drawingFilesToUpload)
        {
            // Each file's levels are mapped against the mapping's required and optional entries
            // before the matching item is looked up.
            LevelMappingService.MapFileLevels(controller.GetUploadModel(), controller.GetSession2().Settings, drawingFile, mapping.GetEntries(), mapping.GetOptionalEntries(), GetItems());

            LinkedItem item = LevelMappingService.FindCalbedexLevel(controller.GetUploadModel(), drawingFile, GetItems());

            if (item != null)
            {
                PluginWeb_Property drawingProperty = FindProperty(drawingFile);
                if (drawingProperty != null)
                {
                    // The hint is set before the locked check, so a locked item that is also
                    // enabled still shows the hint here. TrySetPropertyValue returns before
                    // setting the hint in that case.
                    if (item.GetIsEnabled())
                    {
                        drawingProperty.AdditionalText = hintText;
                    }

                    if (item.GetIsLocked())
                    {
                        drawingProperty.TextValue = missingText;
                        drawingProperty.IsFontSubtle = true;
                    }
                    else
                    {
                        // A missing view id is passed as its default value rather than throwing.
                        drawingProperty.TextValue = DropdownBuilder.FormatEntryLabel(item.Resource.GetFileName(), item.Resource.GetViewId().GetValueOrDefault());
                    }
                }
            }
        }
    }

    protected override bool TrySetPropertyValue(UploadControllerBase controller, PluginWeb_File file, PluginWeb_Property currentProperty, object valueToSet, ref string errorMessage)
    {
        // Convert.ToString turns a null object into an empty string, so null also takes the
        // clearing branch.
        string realValueToSet = Convert.ToString(valueToSet);
        // Reset first so that subtle styling from an earlier locked value does not stay on a new
        // value.
        currentProperty.IsFontSubtle = false;
        if (string.IsNullOrEmpty(realValueToSet) || realValueToSet == placeholderGuid)
        {
            currentProperty.TextValue = string.Empty;
            currentProperty.AdditionalText = null;
            return true;
        }

        // Matched by Guid. If nothing matches, the error is a resource string followed by the
        // value, and the property is left as it was apart from the font reset.
        LinkedItem value = GetItems().Find(f => f.Guid == realValueToSet);
        if (value == null)
        {
            errorMessage = ResourceStringLoader.LookupString(1372576413) + realValueToSet;
            return false;
        }

        // Cleared before branching, so a locked item ends with no hint.
        currentProperty.AdditionalText = null;
        if (value.GetIsLocked())
        {
            currentProperty.TextValue = missingText;
            currentProperty.IsFontSubtle = true;
            return true;
        }

        // GetValueOrDefault keeps a missing view id from throwing here, as when filling drawings
        // in bulk.
        currentProperty.TextValue = DropdownBuilder.FormatEntryLabel(value.Resource.GetFileName(), value.Resource.GetViewId().GetValueOrDefault());

        if (value.GetIsEnabled())
        {
            currentProperty.AdditionalText = hintText;
        }

        return true;
    }

    protected override void OnDependencyChanged(UploadControllerBase controller, PluginPropertyHandler propertyDefinition, PluginWeb_File file, object value)
    {
        // Reacts only to changes of the CAD file property, and only for files that are not models.
        if (propertyDefinition.GetDefinitionId() != EntityId.CadFilePropertyDefinition || file.IsModel())
        {
            return;
        }

        string valueToSet = string.Empty;
        if (CadFilePropertyProvider.IsDefaultDropdownEntry(file))
        {
            valueToSet = placeholderGuid;
        }
        else
        {
            string selectedEntryId = CadFilePropertyProvider.GetSelectedEntryId(file);
            // If the asset, its properties or the selected entry is missing, valueToSet stays
            // empty and the value is cleared.
            BoxPropertyInfo info = controller.GetUploadModel().FindAsset(file.NativeFileGuid)?.GetProperties()?.Find(p => p.Guid == selectedEntryId);
            if (info != null)
            {
                valueToSet = info.StringValue ?? string.Empty;
            }
        }

        string errorMessage = string.Empty;
        // A failure is only logged as a warning and is not passed to the caller.
        if (!ApplyToFile(controller, file, valueToSet, ref errorMessage))
        {
            Logger.LogWarning(ResourceStringLoader.LookupString(1372576365) + errorMessage, null);
        }
    }

    public override string GetFileValue(PluginWeb_File selectedFile)
    {
        PluginWeb_Property currentValue = FindProperty(selectedFile);
        if (currentValue != null)
        {
            // May be null if the value was never set after CreateProperty.
            return currentValue.TextValue;
        }

        return string.Empty;
    }

    public override bool ValidateFiles(UploadControllerBase controller, List<PluginWeb_File> selectedFiles)
    {
        // No checks are made, so files are always accepted.
        return true;
    }
}
