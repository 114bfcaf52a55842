/*
 * Converts property mappings between string dictionaries, key-value lists and file value lists. It
 * validates pending property changes with FluentValidation and compares dictionaries for equality,
 * changed ids and removed ids.
 */
using BoxPropertyDefinition = UploadItem;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using FluentValidation.Results;

internal interface IMappingConverter
{
    List<KeyValueRpc_IdString> ToKeyValues(Dictionary<string, string> values);
    /// <summary>
    /// The bool gives the overall outcome, and the detailed FluentValidation results come back
    /// through the out list.
    /// </summary>
    bool Validate(List<PluginWeb_PropertyChanges> changes, out List<ValidationResult> results);
    Dictionary<string, string> ToDictionary(List<KeyValueRpc_IdString> values);
    List<PropertyValueForFile> ToFileValues(List<PluginWeb_PropertyChanges> changes);
    bool AreEqual(Dictionary<string, string> first, Dictionary<string, string> second);
    /// <summary>
    /// The original dictionary comes first and the current one second; swapping them swaps the
    /// sense of the diff.
    /// </summary>
    List<EntityId> GetChangedIds(Dictionary<string, string> original, Dictionary<string, string> current);
    List<KeyValueRpc_IdString> ToKeyValuesFromItems(List<BoxPropertyDefinition> items);
    /// <summary>
    /// Same argument order as GetChangedIds: original first, then current.
    /// </summary>
    List<EntityId> GetRemovedIds(Dictionary<string, string> original, Dictionary<string, string> current);
}
