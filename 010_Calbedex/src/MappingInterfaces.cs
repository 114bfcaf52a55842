using System;
using System.Collections.Generic;

internal interface IPropertyMappingService
{
    List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueRpc_IdString> ToKeyValueList(Dictionary<string, string> mappings);

    /// <summary>
    /// Results come back through out, so the list is assigned on every normal return, whatever the
    /// bool says.
    /// </summary>
    bool ValidatePropertyChanges(List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_PropertyChanges> propertyChanges, out List<FluentValidation.Results.ValidationResult> validationResults);

    /// <summary>
    /// Dictionary keys are unique, so a list holding two entries under one key cannot map to a
    /// dictionary that keeps both.
    /// </summary>
    Dictionary<string, string> ToDictionary(List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueRpc_IdString> mappings);

    List<Calbedex.Plugins.Core.Upload.RPC.Models.PropertyValueForFile> BuildFilePropertyValues(List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_PropertyChanges> propertyChanges);

    bool AreMappingsEqual(Dictionary<string, string> first, Dictionary<string, string> second);

    List<BuildingModelId> FindChangedKeys(Dictionary<string, string> first, Dictionary<string, string> second);

    List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueRpc_IdString> ToKeyValueRpcList(List<MappingEntry> entries);

    List<BuildingModelId> FindMissingKeys(Dictionary<string, string> first, Dictionary<string, string> second);
}

internal interface IMappingSource
{
    List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File> GetMappingFiles();

    List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueRpc_IdString> GetSourceProperties();

    List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueRpc_IdString> GetTargetProperties();

    List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueStringString> GetPropertyValuesOnFiles(List<string> fileNativeIds, string propertyName, BuildingModelId propertyId);

    List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueRpc_IdString> GetSavedMappings();

    List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueRpc_IdString> GetSavedUserInputMappings();

    bool RevertMappingToInitialState();
}

public interface IMappingSelection
{
    /// <summary>
    /// Wrapping BuildingModelId in Nullable shows it is a value type. Null here means no id is set.
    /// </summary>
    BuildingModelId? GetSelectedId();

    void SetSelectedId(BuildingModelId? id);

    List<IDrawingRecord> GetItems();

    string GetLabel();

    BuildingModelId? GetDefaultId();

    string GetDescription();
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
/// TOwner and TItem carry no constraints, so either may be a value type or a reference type.
/// </summary>
internal interface ICollectionMapper<TOwner, TItem>
{
    TOwner GetCurrent();

    void Attach(TOwner owner, CollectionChange<TItem> change);

    void SetItems(ICollection<TItem> items);

    void Detach(TOwner owner);
}

/// <summary>
/// Parent id and sort order are long?, so null differs from zero.
/// </summary>
public interface IPropertyEntry
{
    BuildingModelId GetId();

    void SetId(BuildingModelId id);

    string GetName();

    void SetName(string name);

    string GetDescription();

    void SetDescription(string description);

    bool IsVisible();

    void SetVisible(bool isVisible);

    bool IsReadOnly();

    void SetReadOnly(bool isReadOnly);

    bool IsRequired();

    void SetRequired(bool isRequired);

    long? GetParentId();

    void SetParentId(long? parentId);

    List<PluginFeature> GetFeatures();

    void SetFeatures(List<PluginFeature> features);

    long? GetSortOrder();

    void SetSortOrder(long? sortOrder);

    bool IsLocked();

    void SetLocked(bool isLocked);
}

/// <summary>
/// Through IProjectReference, every drawing record also provides GetProjectId.
/// </summary>
public interface IDrawingRecord : IProjectReference
{
    string GetTitle();

    DateTime? GetUpdatedAt();

    Calbedex.Plugins.Core.Client.Shared.Models.KeyValueStringString GetKeyValue();
}
