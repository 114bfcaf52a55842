/*
 * Property conversion contracts: moving values between string dictionaries and key-value RPC
 * lists, validating and applying change lists, and comparing old and new value sets. They also
 * cover resolving discipline selections, identifying a file and serializing values.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal interface IPropertyConverter
{
    List<KeyValueRPC_IDString> ToKeyValueList(Dictionary<string, string> values);
    /// <summary>
    /// Alongside the boolean, the FluentValidation results come back through the out list.
    /// </summary>
    bool TryValidateChanges(List<PluginWeb_PropertyChanges> changes, out List<FluentValidation.Results.ValidationResult> results);
    Dictionary<string, string> ToDictionary(List<KeyValueRPC_IDString> values);
    List<PropertyValueForFile> ToPropertyValues(List<PluginWeb_PropertyChanges> changes);
    bool HasSameValues(Dictionary<string, string> first, Dictionary<string, string> second);
    List<EntityId> GetChangedKeys(Dictionary<string, string> oldValues, Dictionary<string, string> newValues);
    List<KeyValueRPC_IDString> ConvertItemsToKeyValues(List<BoxProperty> properties);
    List<EntityId> GetRemovedKeys(Dictionary<string, string> oldValues, Dictionary<string, string> newValues);
}

internal interface IDisciplineResolver
{
    PluginWeb_DisciplineSelection ApplyDisciplineChanges(PluginWeb_DisciplineSelection selection, List<PluginWeb_PropertyChanges> changes, List<KeyValueRPC_IDString> values);
}

internal interface IFileIdentity
{
    string NativeCadName { get; }
    string Title { get; }
    string FileName { get; }
    string NativeFileGuid { get; }
    PluginWeb_Property GetPropertyIfExists(EntityId id);
}

internal interface ISerializer<T>
{
    string Serialize(T value);
    /// <summary>
    /// Deserialize accepts object rather than string, so its input is not limited to the type that
    /// Serialize produces.
    /// </summary>
    T Deserialize(object value);
}
