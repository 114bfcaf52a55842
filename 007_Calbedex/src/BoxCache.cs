/*
 * Converts property data between string-keyed dictionaries, lists of id/text pairs and per-file
 * change records, and compares dictionaries to find removed or touched ids. Incoming dictionary
 * keys are turned into ids with PropertyListExtensions.ParseId, and ToDictionary builds keys from
 * ids with ToIdString. The id -1 gets special handling: ToDictionary swaps its text for a fixed
 * default, and GetDifferences leaves it out. GetDefaultKeyValues gives names to the negative ids
 * -2 to -5. The class keeps no fields, so its methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.Dialog.Properties;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using FluentValidation.Results;

internal sealed class BoxCache : IPropertyMapper
{
    public List<KeyValueRpc_IdString> ToKeyValueList(
        Dictionary<string, string> globalIdToTitleDictionary)
    {
        // A null or empty dictionary falls through to the empty list at the end, so callers never
        // get null back.
        if (globalIdToTitleDictionary != null && globalIdToTitleDictionary.Count > 0)
        {
            var keyValueIdStr = new List<KeyValueRpc_IdString>();
            foreach (var keyValuePair in globalIdToTitleDictionary)
            {
                // Each key is parsed once here; a key whose id fails all three tests below is left
                // out of the result without notice.
                var customPropertyId = PropertyListExtensions.ParseId(keyValuePair.Key);
                if (customPropertyId.Equals(CustomPropertyId.FileName) ||
                    customPropertyId.Equals(CustomPropertyId.Title))
                {
                    // File name and title are kept before the sign test, so they pass whatever
                    // their numeric value is.
                    keyValueIdStr.Add(new KeyValueRpc_IdString(customPropertyId, keyValuePair.Value));
                }
                else if (ConditionRules.LogIfFalse((long)customPropertyId > 0,
                             $"{MethodBase.GetCurrentMethod()?.Name}: The CustomPropertyId must be positive. Was {customPropertyId}"))
                {
                    // Any other id is kept when LogIfFalse returns true for the id being positive;
                    // the message carries this method's name and the value.
                    keyValueIdStr.Add(new KeyValueRpc_IdString(customPropertyId, keyValuePair.Value));
                }
                else if (Enum.GetValues(typeof(CustomPropertyId)).OfType<CustomPropertyId>()
                         .Select(x => (int)x).Contains((int)(long)customPropertyId))
                {
                    // A non-positive id is still kept if its value cast to int equals a defined
                    // CustomPropertyId member; for example, an id of -7 is kept only if some
                    // member equals -7.
                    keyValueIdStr.Add(new KeyValueRpc_IdString(customPropertyId, keyValuePair.Value));
                }
            }

            // The count covers only the kept pairs, so it can be smaller than the number of
            // dictionary entries.
            Logger.LogDebug($"KeyValueRpc_IdString list contain {keyValueIdStr.Count} item(s)", null);
            return keyValueIdStr;
        }

        return new List<KeyValueRpc_IdString>();
    }

    public bool TryValidateChanges(List<PluginWeb_PropertyChanges> changesOnGuid,
        out List<ValidationResult> resultsOnGlobalIds)
    {
        // A new filter is built for each call, and the out list is set whatever the return value
        // is, so callers can read the failures after getting false.
        var validator = new PropertyChangeFilter();
        resultsOnGlobalIds = ValidationExtensions2.ValidateEach(validator, changesOnGuid);
        return !ValidationExtensions2.HasFailures(resultsOnGlobalIds);
    }

    public Dictionary<string, string> ToDictionary(List<KeyValueRpc_IdString> changes)
    {
        var ret = new Dictionary<string, string>();
        foreach (var change in changes)
        {
            // The dictionary key is built from the id with ToIdString.
            var globalIdString = PropertyListExtensions.ToIdString(change.Key);

            var text = change.Value;
            // Only id -1 has an override, so its value is replaced with the fixed default text;
            // every other id keeps its own value.
            if (TryGetOverride(change.Key, out var outText))
                text = outText;

            // Duplicate keys do not throw: the later pair overwrites the earlier, so pairs "A"
            // then "B" for the same id leave "B", and each repeat is logged as fatal.
            if (ret.ContainsKey(globalIdString))
            {
                ret[globalIdString] = text;
                Logger.LogFatal($"Parameter: {globalIdString}, appears more than one time. Taking last instance", null);
            }
            else
            {
                ret.Add(globalIdString, text);
            }
        }

        return ret;
    }

    /// <summary>
    /// Get the Id's of the keys that are only in the original dictionary
    /// </summary>
    public List<EntityId> GetDifferences(Dictionary<string, string> originalDictionary,
        Dictionary<string, string> changedDictionary)
    {
        // Only keys are compared, not values; original {a, b} against changed {b} yields [a].
        var removedKeys = originalDictionary.Keys.Except(changedDictionary.Keys).ToList();
        // Keys that parse to -1 are dropped, so the id that ToDictionary overrides is never
        // reported as removed.
        return removedKeys.Select(key => PropertyListExtensions.ParseId(key))
            .Where(customPropertyId => (long)customPropertyId != -1L).ToList();
    }

    public List<PropertyValueForFile> ToFilePropertyValues(List<PluginWeb_PropertyChanges> values)
    {
        var valxueForFiles = new List<PropertyValueForFile>();

        foreach (var val in values)
        {
            // Every change in a record is paired with that record's Guid, so the result has one
            // entry per change, not one per record.
            var guid = val.Guid;

            foreach (var keyVal in val.Changes)
            {
                valxueForFiles.Add(new PropertyValueForFile(guid, keyVal));
            }
        }

        return valxueForFiles;
    }

    public bool AreEqual(Dictionary<string, string> originalDictionary,
        Dictionary<string, string> exportedDictionary)
    {
        // Returns true when a difference is found: differing counts, a missing key or a differing
        // value; false only when both hold the same pairs. For example, {a:1} against {a:2} gives
        // true.
        if (originalDictionary.Count != exportedDictionary.Count)
            return true;

        // Because the counts are equal here, finding every original key in the other dictionary
        // also proves they hold the same key set.
        foreach (var kvp in originalDictionary)
        {
            //if keys are not identical
            if (!exportedDictionary.TryGetValue(kvp.Key, out var originalValue) || originalValue != kvp.Value)
            {
                return true;
            }
        }

        //if keys are the same
        return false;
    }

    /// <summary>
    /// Detect which parameters were updated.
    /// </summary>
    public List<EntityId> GetChanges(Dictionary<string, string> originalDictionary,
        Dictionary<string, string> updatedDictionary)
    {
        // The result is the union of both key sets with the original keys first, not only keys
        // whose values changed; {a, b} and {b, c} give [a, b, c].
        var changedKeys = originalDictionary.Keys.Concat(updatedDictionary.Keys.Except(originalDictionary.Keys))
            .ToList();

        // Unlike GetDifferences, keys that parse to -1 are not filtered out here.
        return changedKeys.Select(key => PropertyListExtensions.ParseId(key)).ToList();
    }

    public List<KeyValueRpc_IdString> ToKeyValues(List<PluginPropertyHandler> parameters)
    {
        var ret = new List<KeyValueRpc_IdString>();
        // CanAdd runs on every handler, dropping nulls and unsupported kinds before any pair is
        // built.
        foreach (var iPropParameter in parameters.FindAll(iPropParameter => CanAdd(iPropParameter)))
        {
            ret.Add(new KeyValueRpc_IdString(iPropParameter.GetDefinitionId(),
                iPropParameter.GetHandlerName()));
        }

        return ret;
    }

    private static bool CanAdd(PluginPropertyHandler iPropParameter)
    {
        // Null is tested first, so the later calls never run on a null handler; a handler also
        // needs a positive count and a Text, List or Date data kind.
        return iPropParameter != null
               &&
               PropertyListExtensions.HasPositiveCount(iPropParameter)
               &&
               (iPropParameter.GetDataKind() == FieldType.Text
                ||
                iPropParameter.GetDataKind() == FieldType.List
                ||
                iPropParameter.GetDataKind() == FieldType.Date);
    }

    /// <summary>
    /// Gets the override value for a property identifier that is not known.
    /// </summary>
    /// <param name="id">Property identifier</param>
    /// <param name="outText">The override value.</param>
    /// <returns>Whether the property identifier has an override value.</returns>
    private static bool TryGetOverride(EntityId id, out string outText)
    {
        const string defaultVal = @"Standardparameter.";

        // Only -1 has an override; every other id returns false with an empty string.
        if ((long)id == -1L)
        {
            outText = defaultVal;
            return true;
        }

        outText = string.Empty;
        return false;
    }

    public static List<KeyValueRpc_IdString> GetDefaultKeyValues()
    {
        // Names are read at indexes 0 to 3, so Build must yield at least four items or the
        // initializer throws ArgumentOutOfRangeException.
        var names = NameVariants.Build(string.Empty, string.Empty).ToList();
        return new List<KeyValueRpc_IdString>
        {
            new KeyValueRpc_IdString((EntityId)(-2L), names[0]),
            new KeyValueRpc_IdString((EntityId)(-3L), names[1]),
            new KeyValueRpc_IdString((EntityId)(-4L), names[2]),
            new KeyValueRpc_IdString((EntityId)(-5L), names[3])
        };
    }
}
