/*
 * Converts property data between string dictionaries and key-value RPC lists, validates property
 * changes, and compares or diffs two dictionaries.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using FluentValidation.Results;

internal interface IPropertyMapper
{
    List<KeyValueRpc_IdString> ToKeyValues(Dictionary<string, string> disciplineSelection);

    /// <summary>
    /// Returns a bool and fills errors with FluentValidation results through the out parameter.
    /// </summary>
    bool ValidateChanges(List<PluginWeb_PropertyChanges> propertyChanges, out List<ValidationResult> errors);

    Dictionary<string, string> ToDictionary(List<KeyValueRpc_IdString> values);

    List<PropertyValueForFile> ToFilePropertyValues(List<PluginWeb_PropertyChanges> changedProperties);

    bool AreEqual(Dictionary<string, string> first, Dictionary<string, string> second);

    /// <summary>
    /// Diff and change queries report the differing keys as EntityId lists rather than strings.
    /// </summary>
    List<EntityId> DiffProperties(Dictionary<string, string> receivedProperties, Dictionary<string, string> transferredProperties);

    List<KeyValueRpc_IdString> ToKeyValuesFromItems(List<UploadItem> items);

    List<EntityId> FindChangedKeys(Dictionary<string, string> first, Dictionary<string, string> second);
}
