/*
 * Small service contracts shared across the plugin. IPluginConfigReader reads each PluginConfigKey
 * through a getter of the wanted type. IKeyedCollection hands out keys from CreateKey that Attach
 * and RemoveKey then take. IStringConverter turns a value into text and back.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Collab.Delivery;
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

internal interface INamedItem
{
    string Name { get; }
    /// <summary>
    /// The GUID is exposed as a string, not System.Guid.
    /// </summary>
    string Guid { get; }
}

/// <summary>
/// Each setting has a separate getter and setter method rather than a property.
/// </summary>
public interface IToggleSettings
{
    bool GetAutoSave();
    void SetAutoSave(bool value);
    bool GetShowHidden();
    void SetShowHidden(bool value);
    bool GetReadOnly();
    void SetReadOnly(bool value);
}

internal interface IEntityMapperFactory
{
    SpaceMapping CreateSpaceMapping(SpaceSource source);
    WallMapping CreateWallMapping(ProjectIdContract source);
    DoorMapping CreateDoorMapping(DoorSource source);
    ColumnMapping CreateColumnMapping(ColumnSource source);
    FileUploadResult CreateStairMapping(StairSource source);
    RoofMapping CreateRoofMapping(RoofSource source);
    CeilingMapping CreateCeilingMapping(CeilingSource source);
}

public interface IDeliveryInfo
{
    string DeliveryName2 { get; set; }
    string DeliveryDescription { get; set; }
    /// <summary>
    /// An uninitialised DeliveryType value reads as None.
    /// </summary>
    DeliveryType DeliveryKind { get; set; }
    List<string> DeliveryRecipients { get; set; }
}

internal interface IDataQueryService
{
    ResolvedItems ResolveItems(List<ItemKey> keys);
    ResolvedIds ResolveIds(List<long> ids);
}

internal interface IPluginConfigReader
{
    string GetStringValue(PluginConfigKey key);
    bool GetBoolValue(PluginConfigKey key);
    int GetIntValue(PluginConfigKey key);
    double GetDoubleValue(PluginConfigKey key);
    /// <summary>
    /// Returns a read-only list, so callers cannot add or remove options through it.
    /// </summary>
    IReadOnlyList<ProgramOption> GetProgramOptions(CadProgram program);
}

internal interface IKeyedCollection<TKey, TItem>
{
    TKey CreateKey();
    void Attach(TKey key, ItemCollection<TItem> items);
    void AddItems(ICollection<TItem> items);
    void RemoveKey(TKey key);
}

internal interface IStringConverter<T>
{
    string Format(T value);
    /// <summary>
    /// Parse accepts object, so the input need not be a string.
    /// </summary>
    T Parse(object value);
}

internal interface IExportService
{
    void ExportFiles(List<string> files, PluginWeb_UploadExportSettings settings);
    bool CustomWindow(string title, List<string> files);
}

internal interface IMappingWriter
{
    void WriteMappings(ICustomColumnHandler handler, MappingSource source, List<BoxPropertyDefinition> definitions);
}
