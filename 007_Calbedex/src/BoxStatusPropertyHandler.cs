/*
 * Exposes a file's status as a list property: the constructor turns the file node's properties
 * into dropdown entries, and CreateProperty builds a property holding them. GetSingleProperty
 * fills each file's property from the status id stored on the file, and SetPropertyValue selects
 * an entry from a supplied value. Both set the selected entry, selected key and text together. The
 * static lookups read the selection back through the same definition id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Client.Shared.Models;

internal sealed class BoxStatusPropertyHandler : PluginPropertyHandler
{
    /// <summary>
    /// Shared by GetDefinitionId and the static lookups, so properties this handler creates are the
    /// ones GetStatusKey and GetStatusDisplayValue find.
    /// </summary>
    private static readonly EntityId propertyDefinitionMasterId = (EntityId)(-988L);

    private readonly string propertyName;
    private readonly List<BoxPropertyDropdownEntry> dropdownEntries;

    public BoxStatusPropertyHandler(IFileNode fileNode)
    {
        propertyName = MessageFactory.PropertyNames.Status();
        var statusOptions = fileNode.GetProperties();
        // Each key/value pair becomes one entry whose Key and Id both take the pair's key and
        // whose DisplayValue takes its value.
        dropdownEntries = statusOptions.Select(x => new BoxPropertyDropdownEntry { Key = x.Key, DisplayValue = x.Value, Id = x.Key }).ToList();
    }

    public override string GetHandlerName() => propertyName;
    public override EntityId GetDefinitionId() => propertyDefinitionMasterId;
    public override FieldType GetDataKind() => FieldType.List;

    public override List<ViewFileType> GetAssetTypes()
    {
        return new List<ViewFileType>()
        {
            ViewFileType.Model,
            ViewFileType.IFC,
            ViewFileType.Drawing,
            ViewFileType.View
        };
    }

    public override int GetColumnWidth() => 200;
    public override int GetSortPriority() => 5;
    public override bool CanSort() => true;

    public static string GetStatusKey(PluginWeb_File file)
    {
        // Returns null when the file, the property, its dropdown or the selection is missing.
        return file?.GetPropertyIfExists(propertyDefinitionMasterId)?.DropdownValue?.SelectedEntry?.Key;
    }
    public static string GetStatusDisplayValue(PluginWeb_File file)
    {
        return file?.GetPropertyIfExists(propertyDefinitionMasterId)?.DropdownValue?.SelectedEntry?.DisplayValue;
    }

    /// <summary>
    /// Files without a matching property, or whose stored status id matches no entry, are left as
    /// they are.
    /// </summary>
    public override void GetSingleProperty(UploadControllerBase uploadMetadata, List<PluginWeb_File> files)
    {
        foreach (var file in files)
        {
            var property = FindProperty(file);
            if (property == null)
                continue;

            if (file.BoxData?.SelectedStatusId != null)
            {
                if (file.BoxData.SelectedStatusId != null)
                {
                    // Entry keys are strings, so the id is compared by its string form: an id of 7
                    // matches key "7".
                    var selectedEntry = file.BoxData.StatusDropdown?.Entries.Find(e => e.Key == file.BoxData.SelectedStatusId.ToString());
                    if (selectedEntry != null)
                    {
                        property.DropdownValue.SelectedEntry = selectedEntry;
                        property.DropdownValue.SelectedKey = selectedEntry.Key;
                        property.TextValue = selectedEntry.DisplayValue;
                    }
                }
            }
        }
    }

    public override PluginWeb_Property CreateProperty()
    {
        // Every property built here refers to the same dropdownEntries list rather than its own
        // copy.
        return new PluginWeb_Property
        {
            PropertyName = GetHandlerName(),
            RequiredForAssetTypes = GetAssetTypes(),
            PropertyDefinitionMasterID = GetDefinitionId(),
            PropertyType = GetDataKind(),
            DropdownValue = new BoxPropertyDropdown
            {
                Entries = dropdownEntries
            },
            TextValue = null
        };
    }

    public override bool CheckEditable(UploadControllerBase uploadMetadata, PluginWeb_File file, out string skippedReason)
    {
        skippedReason = string.Empty;
        return true;
    }

    public override bool IsUploadedFilesConsistentWithProperty(List<PluginWeb_Folder> folders, PluginWeb_File file)
    {
        return true;
    }

    public override string GetFileValue(PluginWeb_File file)
    {
        return GetStatusDisplayValue(file);
    }

    public override bool IsAvailable(UploadControllerBase uploadMetadata)
    {
        // Availability depends only on the feature-flag registration check; uploadMetadata is not
        // consulted.
        return FeatureFlags.IsCurrentlyRegisteredInBoxCad();
    }

    protected override bool SetPropertyValue(UploadControllerBase uploadMetadata, PluginWeb_File file, PluginWeb_Property property, object fileValue, ref string skippedReason)
    {
        if (property == null)
        {
            skippedReason = ResourceStringLoader.LookupString(1372576524);
            return false;
        }

        // Values are matched by string form, so an int 3 selects key "3", and a null value becomes
        // an empty string.
        string str = Convert.ToString(fileValue);
        var statusEntry = property.DropdownValue.Entries.Find(status => status.Key == str);
        if (statusEntry == null)
        {
            // The skip reason embeds the value as it was supplied, before string conversion.
            skippedReason = string.Format(ResourceStringLoader.LookupString(1372576465), fileValue);
            return false;
        }
        // These three fields are set together, as in GetSingleProperty, so the selection, its key
        // and the shown text agree.
        property.DropdownValue.SelectedEntry = statusEntry;
        property.DropdownValue.SelectedKey = statusEntry.Key;
        property.TextValue = statusEntry.DisplayValue;
        return true;
    }

    public override bool ValidateFiles(UploadControllerBase uploadMetadata, List<PluginWeb_File> files)
    {
        return true;
    }
}
