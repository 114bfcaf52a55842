/*
 * Converts property sets between string-keyed dictionaries and lists of id/value pairs used over
 * RPC, compares a crate-side and an RPC-side dictionary, and validates batches of property
 * changes. PropertyExtensions translates between handle strings and EntityId values.
 * ConvertToKeyValues filters which ids may pass, and ConvertToDictionary substitutes a resolved
 * default value for id -1 and keeps the last value for a repeated handle. The class holds no
 * state, so each method works only on its arguments.
 */
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using FluentValidation.Results;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

sealed class PropertyRpcMapper : IPropertyMatcher
{
    #region IPropertyMatcher
    public List<KeyValueRPC_IDString> ConvertToKeyValues(Dictionary<string, string> convertMe)
    {
        // Null or empty input returns a new empty list, never null.
        if (convertMe != null && convertMe.Count > 0)
        {
            var convertedProps = new List<KeyValueRPC_IDString>();

            foreach (var item in convertMe)
            {
                var key = PropertyExtensions.ParseHandle(item.Key);
                // File name and title ids always pass through.
                if (key.Equals(CustomPropertyId.FileName) ||
                    key.Equals(CustomPropertyId.Title))
                {
                    convertedProps.Add(new KeyValueRPC_IDString()
                    {
                        Key = key,
                        Value = item.Value
                    });
                    continue;
                }

                // Positive ids pass when CheckWithReport, given that test and a message naming the
                // key, returns true.
                if (CheckHelpers.CheckWithReport((long)key > 0, string.Format("{0} - Do not try to convert webplugin properties {1}", MethodBase.GetCurrentMethod()?.Name, key)))
                {
                    convertedProps.Add(new KeyValueRPC_IDString()
                    {
                        Key = key,
                        Value = item.Value
                    });
                    continue;
                }

                // Other ids pass only when their value, cast to int, equals a member of
                // CustomPropertyId; all remaining ids are dropped. The enum list is rebuilt for
                // each item.
                if (Enum.GetValues(typeof(CustomPropertyId)).OfType<CustomPropertyId>().Select(a => (int)a).Contains((int)(long)key))
                {
                    convertedProps.Add(new KeyValueRPC_IDString()
                    {
                        Key = key,
                        Value = item.Value
                    });
                }
            }

            FileLogger.Info(string.Format("Converted RPC Props {0}", convertedProps.Count));

            return convertedProps;
        }
        else
        {
            return new List<KeyValueRPC_IDString>();
        }
    }

    public bool ValidateChanges(List<PluginWeb_PropertyChanges> allPropertyChanges, out List<ValidationResult> validationResults)
    {
        // Each change set is checked by a new validator; the method returns true only when no
        // result is invalid, and hands back every result through the out parameter.
        var rule = new Validator_PluginWeb_PropertyChanges();
        var results = ValidationExtensions2.ValidateEach(rule, allPropertyChanges);
        validationResults = results;
        return !ValidationExtensions2.AnyInvalid(results);
    }

    public Dictionary<string, string> ConvertToDictionary(List<KeyValueRPC_IDString> convertMe)
    {
        string keyString;
        var convertedProps = new Dictionary<string, string>();
        foreach (var item in convertMe)
        {
            keyString = PropertyExtensions.ToHandleString(item.Key);
            string valueString = item.Value;

            // Only id -1 has its value replaced, using the text from
            // TryConvertDefaultRPCWebplugin.
            if (TryConvertDefaultRPCWebplugin(item.Key, out var newValueString))
            {
                valueString = newValueString;
            }

            // When two ids map to the same handle string, the later value wins and a warning is
            // logged.
            if (convertedProps.ContainsKey(keyString))
            {
                convertedProps[keyString] = valueString;
                FileLogger.Warn("The propertyname: " + keyString + " has been overwritten, since the Calbedex design tech is not case sensitive in custom propertynames, like HP Synergi?");
            }
            else
            {
                convertedProps.Add(keyString, valueString);
            }
        }
        return convertedProps;
    }



    public List<EntityId> FindMissingKeys(Dictionary<string, string> convertedCrateProps, Dictionary<string, string> convertedRPCProps)
    {
        // Returns handles present on the crate side but not the RPC side, excluding -1; e.g. crate
        // {a, b} and RPC {b} yield the parsed a.
        return convertedCrateProps.Keys.Except(convertedRPCProps.Keys).Select(a => PropertyExtensions.ParseHandle(a)).Where(key => (long)key != -1L).ToList();
    }

    /// <summary>
    /// Flattens the change sets into one value per change, each tagged with its file's Guid; a set
    /// with no changes adds nothing.
    /// </summary>
    public List<PropertyValueForFile> BuildPropertyValues(List<PluginWeb_PropertyChanges> convertMe)
    {
        var propertyValues = new List<PropertyValueForFile>();
        foreach (var editableModelFile in convertMe)
        {
            string modelGuid = editableModelFile.Guid;
            foreach (var change in editableModelFile.Changes)
            {
                propertyValues.Add(new PropertyValueForFile(modelGuid, change));
            }
        }
        return propertyValues;
    }

    public bool AreEqual(Dictionary<string, string> convertedCrateProps, Dictionary<string, string> convertedRPCProps)
    {
        // Returns true when the two sides differ: a count mismatch, a differing value, or a
        // missing key. It returns false only when every pair matches.
        if (convertedCrateProps.Count != convertedRPCProps.Count)
            return true;

        foreach (var item in convertedCrateProps)
        {
            // The value found here comes from the RPC side, despite its variable name, and is
            // compared by exact string inequality.
            if (convertedRPCProps.TryGetValue(item.Key, out var crateProp))
            {
                if (crateProp != item.Value)
                    return true;
                else
                    continue;
            }

            //Property was missing from set of webplugin props => OVERWRITE
            return true;
        }
        return false;
    }

    public List<EntityId> MissingPropertiesToSave(Dictionary<string, string> convertedCrateProps, Dictionary<string, string> convertedRPCProps)
    {
        // Crate keys come first, then RPC-only keys, so a key in both appears once; e.g. crate {a,
        // b} and RPC {b, c} give a, b, c. Unlike FindMissingKeys, -1 is not filtered out.
        var keys = convertedCrateProps.Keys.Concat(convertedRPCProps.Keys.Except(convertedCrateProps.Keys)).ToList();
        return keys.Select(key => PropertyExtensions.ParseHandle(key)).ToList();
    }

    /// <summary>
    /// Converts the text properties for keyvalue property implementations.
    /// </summary>
    /// <returns>The text properties.</returns>
    /// <param name="convertMe">Convert me.</param>
    public List<KeyValueRPC_IDString> MapColumns(List<FileUploadHandler> convertMe)
    {
        // Only non-null, non-empty text properties are kept, each mapped to its definition id and
        // value.
        return convertMe.FindAll(IsTextProperty).Select(from => new KeyValueRPC_IDString()
        {
            Key = from.PropertyDefinition(),
            Value = from.PropertyValue()
        }).ToList();
    }

    #endregion IPropertyMatcher

    private static bool IsTextProperty(FileUploadHandler property)
    {
        return property != null && PropertyExtensions.IsNonEmpty(property) && property.PropertyType() == PropertyTypeEnum.Text;
    }

    private static bool TryConvertDefaultRPCWebplugin(EntityId key, out string value)
    {
        // Id -1 gets its default text from the string resolver; every other id reports false with
        // an empty value.
        if ((long)key == -1L)
        {
            value = StringResolver.Resolve(539565899);
            return true;
        }

        value = string.Empty;
        return false;
    }

    public static List<KeyValueRPC_IDString> GetFixedKeyValues()
    {
        // The pairs fill the fixed ids -2 to -5 in order; fewer than four pairs makes the list
        // indexer throw.
        var propertyNames = LabelFormatter.BuildPairs(StringResolver.Resolve(539593029), StringResolver.Resolve(539592890)).ToList();

        return new List<KeyValueRPC_IDString>()
        {
            new KeyValueRPC_IDString() { Key = (EntityId)(-2L), Value = propertyNames[0] },
            new KeyValueRPC_IDString() { Key = (EntityId)(-3L), Value = propertyNames[1] },
            new KeyValueRPC_IDString() { Key = (EntityId)(-4L), Value = propertyNames[2] },
            new KeyValueRPC_IDString() { Key = (EntityId)(-5L), Value = propertyNames[3] }
        };
    }
}
