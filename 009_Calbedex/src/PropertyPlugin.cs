/*
 * Defines a required dropdown column that is offered only on box projects and is found on each
 * file by one fixed master id. Entries come either from a definition's key/value pairs or from a
 * ready list, and every property made by CreatePropertyDefinition shares that list. UpdateFiles
 * selects an entry from each file's BoxData.SelectedStatusId by matching its string form, first
 * against the file's StatusDropdown and then against the property's own entries. TrySetValue
 * selects an entry by key from user input. Both paths set SelectedEntry, SelectedKey and TextValue
 * together, and the static readers later read them back through SelectedEntry.
 */
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class PropertyPlugin : BoxProperty
{
    /// <summary>
    /// Set once in the static constructor, and used both by GetMasterId and by the static readers
    /// to find the property on a file.
    /// </summary>
    private static readonly Identifier2 StatusDefinitionId;
    private readonly string propertyName;
    private readonly List<BoxPropertyDropdownEntry> dropdownEntries;

    public PropertyPlugin(PropertyDefinition e)
    {
        propertyName = MessageCatalog.MessageTemplate156.Render();
        List<KeyValueStringString> collection = e.ReadDropdownPairs();
        // Each pair becomes one entry whose Key and Id both take the pair's key, in the order the
        // pairs were read.
        dropdownEntries = (from item in collection
               select new BoxPropertyDropdownEntry
               {
                   Key = item.Key,
                   DisplayValue = item.Value,
                   Id = item.Key
               }).ToList();
    }

    /// <summary>
    /// Status dropdown property on entries that are already built (the host's locked frame).
    /// </summary>
    public PropertyPlugin(List<BoxPropertyDropdownEntry> entries)
    {
        propertyName = MessageCatalog.MessageTemplate156.Render();
        // The list is kept by reference, so changes made to it by the caller show up in every
        // property created afterwards.
        dropdownEntries = entries;
    }

    static PropertyPlugin()
    {
        StatusDefinitionId = -988L;
    }

    public override string GetPropertyName()
    {
        return propertyName;
    }

    public override Identifier2 GetMasterId()
    {
        return StatusDefinitionId;
    }

    public override PropertyDataType GetPropertyType()
    {
        return PropertyDataType.List;
    }

    public override List<ModelType> GetRequiredForAssetTypes()
    {
        return new List<ModelType>
        {
            ModelType.Model,
            ModelType.IFC,
            ModelType.Drawing,
            ModelType.View
        };
    }

    public override int GetColumnWidth()
    {
        return 200;
    }

    public override int GetSortPriority()
    {
        return 5;
    }

    public override bool CanSort()
    {
        return true;
    }

    public static string GetStatusKey(PluginWeb_File e)
    {
        // The null-conditional chain yields null when the file is null, the property is absent,
        // there is no dropdown or nothing is selected.
        return e?.GetPropertyIfExists(StatusDefinitionId)?.DropdownValue?.SelectedEntry?.Key;
    }

    public static string GetStatusDisplayValue(PluginWeb_File e)
    {
        return e?.GetPropertyIfExists(StatusDefinitionId)?.DropdownValue?.SelectedEntry?.DisplayValue;
    }

    public override void UpdateFiles(UploadPluginBase e, List<PluginWeb_File> o)
    {
        foreach (PluginWeb_File file in o)
        {
            PluginWeb_Property pluginWeb_Property = GetFileProperty(file);
            // Only files that have the property and a selected status id take part; other files
            // keep their current selection.
            if (pluginWeb_Property != null && file.BoxData?.SelectedStatusId.HasValue == true && file.BoxData.SelectedStatusId.HasValue)
            {
                // The numeric id is matched as text against the file's own dropdown, so id 42
                // matches key "42"; a missing dropdown or no match gives null.
                string statusKey = file.BoxData.StatusDropdown?.Entries.Find(entry => entry.Key == file.BoxData.SelectedStatusId.Value.ToString())?.Key;
                // The key must also exist in the property's entries; if the two lists do not share
                // keys, nothing is selected.
                BoxPropertyDropdownEntry boxPropertyDropdownEntry = statusKey == null ? null : pluginWeb_Property.DropdownValue?.Entries?.Find(entry => entry.Key == statusKey);
                if (boxPropertyDropdownEntry != null)
                {
                    // Entry, key and text are set together so that GetStatusKey,
                    // GetStatusDisplayValue and the text column agree.
                    pluginWeb_Property.DropdownValue.SelectedEntry = boxPropertyDropdownEntry;
                    pluginWeb_Property.DropdownValue.SelectedKey = boxPropertyDropdownEntry.Key;
                    pluginWeb_Property.TextValue = boxPropertyDropdownEntry.DisplayValue;
                }
            }
        }
    }

    public override PluginWeb_Property CreatePropertyDefinition()
    {
        // Each call creates a new property, but all of them point at the same dropdownEntries
        // list.
        return new PluginWeb_Property
        {
            PropertyName = GetPropertyName(),
            RequiredForAssetTypes = GetRequiredForAssetTypes(),
            PropertyDefinitionMasterID = GetMasterId(),
            PropertyType = GetPropertyType(),
            DropdownValue = new BoxPropertyDropdown
            {
                Entries = dropdownEntries
            },
            TextValue = null
        };
    }

    public override bool CheckEditable(UploadPluginBase e, PluginWeb_File o, out string s)
    {
        s = string.Empty;
        return true;
    }

    public override bool IsRequired(List<PluginWeb_Folder> e, PluginWeb_File o)
    {
        // Required for every file and folder; the box-project check in IsAvailable decides whether
        // the column exists at all.
        return true;
    }

    public override string GetDisplayValue(PluginWeb_File e)
    {
        return GetStatusDisplayValue(e);
    }

    public override bool IsAvailable(UploadPluginBase e)
    {
        return StoreProvider.IsBoxProject();
    }

    protected override bool TrySetValue(UploadPluginBase e, PluginWeb_File o, PluginWeb_Property p, object value, ref string text)
    {
        if (p == null)
        {
            // A missing property fails with a message from the string table and changes nothing.
            text = StringTable.kjf(1874078925);
            return false;
        }

        string key = Convert.ToString(value);
        // The value is compared as a string for an exact Key match, and the first matching entry
        // is used.
        BoxPropertyDropdownEntry boxPropertyDropdownEntry = p.DropdownValue.Entries.Find((BoxPropertyDropdownEntry entry) => entry.Key == key);
        if (boxPropertyDropdownEntry == null)
        {
            // An unknown key fails with a message formatted from the raw value, and the current
            // selection is kept.
            text = string.Format(StringTable.kjf(1874078954), value);
            return false;
        }

        p.DropdownValue.SelectedEntry = boxPropertyDropdownEntry;
        p.DropdownValue.SelectedKey = boxPropertyDropdownEntry.Key;
        p.TextValue = boxPropertyDropdownEntry.DisplayValue;
        return true;
    }

    public override bool ValidateFiles(UploadPluginBase e, List<PluginWeb_File> o)
    {
        return true;
    }
}
