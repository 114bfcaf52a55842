/*
 * Contracts for property mapping: converting between string dictionaries and key-value RPC lists,
 * validating property changes, comparing two mappings, reading source, target and saved mappings,
 * reverting a mapping, custom upload buttons, asset mapping and attaching collections to an owner.
 */
using System;
using System.Collections.Generic;

internal interface IPropertyMappingService
{
    List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueRpc_IdString> ToKeyValueList(Dictionary<string, string> mappings);

    /// <summary>
    /// Returns a bool and passes the FluentValidation results out through the out parameter, so the
    /// caller gets the detailed results as well as the overall outcome.
    /// </summary>
    bool ValidatePropertyChanges(List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_PropertyChanges> propertyChanges, out List<FluentValidation.Results.ValidationResult> validationResults);

    Dictionary<string, string> ToDictionary(List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueRpc_IdString> mappings);

    List<Calbedex.Plugins.Core.Upload.RPC.Models.PropertyValueForFile> BuildFilePropertyValues(List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_PropertyChanges> propertyChanges);

    /// <summary>
    /// This method and the two Find methods each take the mappings as a first and a second
    /// dictionary; FindChangedKeys and FindMissingKeys return Identifier2 keys, not strings.
    /// </summary>
    bool AreMappingsEqual(Dictionary<string, string> first, Dictionary<string, string> second);

    List<Identifier2> FindChangedKeys(Dictionary<string, string> first, Dictionary<string, string> second);

    List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueRpc_IdString> ToKeyValueRpcList(List<MappingEntry> entries);

    List<Identifier2> FindMissingKeys(Dictionary<string, string> first, Dictionary<string, string> second);
}

internal interface IMappingSource
{
    List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File> GetMappingFiles();

    List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueRpc_IdString> GetSourceProperties();

    List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueRpc_IdString> GetTargetProperties();

    /// <summary>
    /// The property is named both by a string and by an Identifier2, and values are read for a list
    /// of native file ids.
    /// </summary>
    List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueStringString> GetPropertyValuesOnFiles(List<string> fileNativeIds, string propertyName, Identifier2 propertyId);

    List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueRpc_IdString> GetSavedMappings();

    List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueRpc_IdString> GetSavedUserInputMappings();

    bool RevertMappingToInitialState();
}

internal interface ICustomButtonProvider
{
    Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomButton GetCustomButton();

    void ApplyButtonRules(ButtonContext context, List<string> rules);
}

internal interface IAssetMapper
{
    MappingResult CalculateMapping(AssetSource source, List<ModelRecord> records, List<AssetTarget> targets, int depth);
}

/// <summary>
/// Generic over an owner type and an item type: Attach takes an owner and a CollectionChange of
/// items, Detach takes only the owner, and GetCurrent returns an owner.
/// </summary>
internal interface ICollectionMapper<TOwner, TItem>
{
    TOwner GetCurrent();

    void Attach(TOwner owner, CollectionChange<TItem> change);

    void SetItems(ICollection<TItem> items);

    void Detach(TOwner owner);
}
