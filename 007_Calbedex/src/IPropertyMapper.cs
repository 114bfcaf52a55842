/*
 * Converts property values between string dictionaries, RPC key-value lists and per-file property
 * values. It also validates property change lists and compares two dictionary snapshots, reporting
 * the entity ids involved.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using FluentValidation.Results;

internal interface IPropertyMapper {
    List<KeyValueRpc_IdString> ToKeyValueList(Dictionary<string, string> values);
    /// <summary>
    /// Gives the outcome as a boolean and hands the per-item validation results back through the
    /// out list.
    /// </summary>
    bool Validate(List<PluginWeb_PropertyChanges> changes, out List<ValidationResult> results);
    Dictionary<string, string> ToDictionary(List<KeyValueRpc_IdString> values);
    List<PropertyValueForFile> ToFilePropertyValues(List<PluginWeb_PropertyChanges> changes);
    bool AreEqual(Dictionary<string, string> first, Dictionary<string, string> second);
    List<EntityId> GetChanges(Dictionary<string, string> previous, Dictionary<string, string> current);
    List<KeyValueRpc_IdString> ToKeyValues(List<PluginPropertyHandler> handlers);
    List<EntityId> GetDifferences(Dictionary<string, string> previous, Dictionary<string, string> current);
}
