/*
 * Converts custom property data between string-keyed dictionaries and lists of id/value pairs. On
 * the way in it filters the ids, and on the way out it puts a fixed label in place of the value
 * for id -1. Dictionary comparisons give removed keys, the union of keys and a flag that is true
 * when the dictionaries differ. Per-file change lists are flattened and validated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.Dialog.Properties;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using CustomPropertyId = Calbedex.Plugins.Core.Upload.Dialog.Properties.CustomPropertyId;

// Disable warning..
#pragma warning disable IDE1006 //Disable warning..
internal sealed class UploadPropertyMapper : IPropertyChangeService
{
    public List<KeyValueRpc_IdString> ToKeyValueList(Dictionary<string, string> values)
    {
        // Null or empty input returns a new empty list.
        if (values is not null && values.Count > 0)
        {
            List<KeyValueRpc_IdString> result = [];
            foreach (KeyValuePair<string, string> entry in values)
            {
                Identifier2 id = CollectionExtensions2.ParseKey(entry.Key);
                // File name and title ids are accepted before the positive-id check is reached.
                if (id.Equals(CustomPropertyId.FileName) || id.Equals(CustomPropertyId.Title))
                {
                    // Custom property is file name or title, currently no validation check is done , so just accepted
                    result.Add(new KeyValueRpc_IdString(id, entry.Value));
                    continue;
                }
                // An entry is accepted when WarnIfFalse returns true for the positive-id test.
                if (ValidationHelpers.WarnIfFalse((long)id > 0, string.Format(StringTable.kjf(1874071163), MethodBase.GetCurrentMethod()?.Name, id)))
                {
                    // Custom property is a text, currently no validation check is done , so just accepted
                    result.Add(new KeyValueRpc_IdString(id, entry.Value));
                }
                else
                {
                    // Other ids are accepted only when they are a known custom property
                    if (Enum.GetValues(typeof(CustomPropertyId)).OfType<CustomPropertyId>().Select(value => (int)value).Contains((int)(long)id))
                    {
                        // The comparison casts the id through long to int.
                        result.Add(new KeyValueRpc_IdString(id, entry.Value));
                    }
                }
            }
            FileLogger.Debug(string.Format("Information : Người dùng nhập [{0}] thuộc tính hợp lệ", result.Count), null);
            return result;
        }
        else
        {
            return [];
        }
    }

    public bool TryValidate(List<PluginWeb_PropertyChanges> changes, out List<FluentValidation.Results.ValidationResult> results)
    {
        PropertyChangesRpc validator = new();
        // One PropertyChangesRpc validator checks every change list. The results are always
        // assigned, and true means HasFailures found no failures.
        results = ValidatorExtensions.ValidateAll<PluginWeb_PropertyChanges>(validator, changes);
        return !ValidatorExtensions.HasFailures(results);
    }

    public Dictionary<string, string> ToDictionary(List<KeyValueRpc_IdString> items)
    {
        Dictionary<string, string> result = [];
        foreach (KeyValueRpc_IdString prop in items)
        {
            string key = CollectionExtensions2.ToKeyString(prop.Key);
            string newval = prop.Value;
            // Only id -1 has a read-only name, and that name replaces its value.
            if (TryGetReadonlyName(prop.Key, out string val))
            {
                newval = val;
            }

            // For a duplicate key, the later value overwrites the earlier one and the key is
            // logged.
            if (result.ContainsKey(key))
            {
                result[key] = newval;
                FileLogger.Fatal("Bỏ qua custom property trùng lặp \"" + key + "\"", null);
            }
            else
            {
                result.Add(key, newval);
            }
        }

        return result;
    }

    public List<Identifier2> FindRemovals(Dictionary<string, string> baseMap,
        Dictionary<string, string> newMap)
    {
        // Returns the keys in baseMap that are missing from newMap, parsed to ids, with -1
        // dropped: base {a, b} and new {b} give just the id of a.
        return baseMap.Keys.Except(newMap.Keys).Select(key => CollectionExtensions2.ParseKey(key)).Where(key => (long)key != -1L)
            .ToList();
    }

    public List<PropertyValueForFile> ToFilePropertyValues(List<PluginWeb_PropertyChanges> changes)
    {
        string currentFileGuid = default;
        List<PropertyValueForFile> result = [];
        foreach (PluginWeb_PropertyChanges file in changes)
        {
            // Each change is tagged with its file's Guid, and file and change order are kept.
            currentFileGuid = file.Guid;

            foreach (KeyValueRpc_IdObject fileChange in file.Changes)
            {
                result.Add(new PropertyValueForFile(currentFileGuid, fileChange));
            }
        }

        return result;
    }

    /// <summary>
    /// Returns true when the dictionaries differ in count, keys or any value, and false only when
    /// they hold the same pairs.
    /// </summary>
    public bool AreEquivalent(Dictionary<string, string> d1, Dictionary<string, string> d2)
    {
        // Check if dictionaries have the same number of elements
        if (d1.Count != d2.Count)
            return true;

        // Check each key-value pair in the first dictionary
        foreach (KeyValuePair<string, string> kvp in d1)
        {
            // Check if the same key exists in the second dictionary and has the same value
            if (d2.TryGetValue(kvp.Key, out string v2) && v2 == kvp.Value)
                continue;

            return true;
        }

        // All key-value pairs matched
        return false;
    }

    public List<Identifier2> FindChanges(Dictionary<string, string> d1, Dictionary<string, string> d2)
    {
        // Yields every key of d1 plus the keys found only in d2, not just the changed ones: d1 {a,
        // b} and d2 {b, c} give a, b, c.
        return d1.Keys
            .Concat(d2.Keys.Except(d1.Keys))
            .Select(key => CollectionExtensions2.ParseKey(key))
            .ToList();
    }

    public List<KeyValueRpc_IdString> ToKeyValueListFromItems(List<BoxProperty> items)
    {
        List<KeyValueRpc_IdString> result = [];

        foreach (BoxProperty control in items.FindAll(item => IsSupportedProperty(item)))
        {
            // Pairs each supported item's id with the result of its GetPropertyName.
            result.Add(new KeyValueRpc_IdString(control.GetId(), control.GetPropertyName()));
        }

        return result;
    }

    private static bool IsSupportedProperty(BoxProperty control)
    {
        // Supported means non-null, HasValue true, and a Text, List or Date type.
        if (control != null && CollectionExtensions2.HasValue(control) &&
            (control.GetPropertyType() == PropertyDataType.Text || control.GetPropertyType() == PropertyDataType.List || control.GetPropertyType() == PropertyDataType.Date))
        {
            return true;
        }

        return false;
    }

    private static bool TryGetReadonlyName(Identifier2 prop, out string name)
    {
        if ((long)prop == -1L)
        {
            name = "Tạo bởi";
            return true;
        }

        name = string.Empty;
        return false;
    }

    public static List<KeyValueRpc_IdString> GetReadonlyProperties()
    {
        // Needs at least four variants from BuildKeyVariants, because ids -2 to -5 take the first
        // four in order; fewer throw ArgumentOutOfRangeException.
        List<string> infors = KeyPairBuilder.BuildKeyVariants(StringTable.kjf(1874119959), "").ToList();
        return
        [
            new KeyValueRpc_IdString((Identifier2)(-2L), infors[0]),
            new KeyValueRpc_IdString((Identifier2)(-3L), infors[1]),
            new KeyValueRpc_IdString((Identifier2)(-4L), infors[2]),
            new KeyValueRpc_IdString((Identifier2)(-5L), infors[3])
        ];
    }
}
#pragma warning restore IDE1006 // Disable warning..
