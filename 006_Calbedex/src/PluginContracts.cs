/*
 * Declares plugin-side service contracts: host and config access, key-value storage, file access
 * and location, serialization, text indexing, commit handling, logging and plugin data lookup.
 * TryResolveItem and TryResolveName report success as a bool and put the text in an out parameter.
 * GetValueOrDefault takes its fallback from the caller.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Shared.Models;

internal interface IFileMappingService
{
    List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_FileMappingData> GetFileMappings(MappingQuery query);
    FileMappingResult ResolveFileMapping(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_FileMappingData mapping);
    Calbedex.Plugins.Core.Client.Build.Models.BoxCad.BoxPropertyDropdown BuildPropertyDropdown(ProjectRef project, DropdownContext context, string propertyName, long? selectedId, List<IGroupedItem> items);
}

/// <summary>
/// Serialize yields a string, but Deserialize accepts object rather than string, so the type of its
/// input is not checked at compile time.
/// </summary>
internal interface ISerializer<T>
{
    string Serialize(T value);
    T Deserialize(object value);
}

public interface IPluginHost
{
    string GetHostName();
    Calbedex.Plugins.Core.RPC.Environment GetEnvironment();
    bool IsDebugMode();
    bool IsAutoUpdateEnabled();
    bool IsOfflineMode();
    bool CanAccess(ItemCategory category, bool includeReadOnly);
    string GetHostVersion();
    string GetHostPath();
}

internal interface IElementSource
{
    FileHandle GetSource();
    string GetName();
    string GetCategory();
}

/// <summary>
/// Each getter fixes the value type for a key at the call site, and GetPrograms returns a read-only
/// list of options for one CAD program.
/// </summary>
internal interface IPluginConfigReader
{
    string GetString(PluginConfigKey key);
    bool GetBool(PluginConfigKey key);
    int GetInt(PluginConfigKey key);
    double GetDouble(PluginConfigKey key);
    IReadOnlyList<CadProgramOption> GetPrograms(CadProgram program);
}

internal interface IKeyValueStore
{
    void StoreValue(string key, StoredValue value);
    StoredValue LoadValue(string key);
    void RemoveValue(string key);
}

internal interface IRevisionSource : IBaseSource
{
    Point3D GetCurrentRevision();
    Point3D GetPreviousRevision();
    double GetProgress();
    bool HasCompleted();
}

internal interface IFileAccessPolicy
{
    void GrantAccess(AccessTarget target, string path);
    void GrantAccessToMany(AccessTarget target, IEnumerable<string> paths);
    bool HasAccess(string path);
}

internal interface IFileLocator
{
    FileHandle LocateFile(string fileId, long folderId);
}

internal interface IDrawingSource : IElementSource, ISourceProvider
{
    string GetFileName();
    bool HasChanges();
    bool GetIsLocked();
    bool GetIsSelected();
}

/// <summary>
/// Indexes are uint, so negative positions cannot be passed. GetIndexOf maps a char back to an
/// index, and GetNextIndex steps from one index to another. FillBuffer takes an int array owned by
/// the caller.
/// </summary>
public interface ITextIndex
{
    IndexNode GetRoot();
    bool IsEmpty();
    bool HasEntries();
    double GetDefaultValue();
    double GetValueAt(uint index);
    IndexEntry GetEntryAt(uint index);
    char GetCharAt(uint index);
    uint GetIndexOf(char value);
    double GetRangeValue(uint start, uint end);
    double GetWeight(uint index);
    List<List<Coordinate>> GetSegments(uint index);
    bool TryResolveItem(FileRequest request, bool exact, out string result);
    bool TryResolveName(string name, out string result);
    void FillBuffer(uint index, int[] buffer);
    uint GetNextIndex(uint index);
    void Reset();
}

/// <summary>
/// Weights travel as a separate float array beside the object arguments.
/// </summary>
internal delegate object ScriptInvoker(ScriptContext context, object[] arguments, float[] weights);

/// <summary>
/// CanCommit takes the same item as Commit, so a caller can test an item before committing it.
/// </summary>
internal interface ICommitHandler<TItem, TState>
{
    void Commit(TItem item);
    bool CanCommit(TItem item);
    TState Initialize();
}

internal interface ILogSink
{
    void WriteLog(string message);
}

/// <summary>
/// A struct with reference-type fields: copying it copies the references, so two copies share the
/// same Groups list.
/// </summary>
public struct CommandRegistration
{
    public CommandContext Context;
    public CommandHandler Handler;
    public List<PluginCommandGroup> Groups;
}

/// <summary>
/// GetItemsByKeys narrows drawing items to the given key list.
/// </summary>
internal interface IPluginDataProvider
{
    List<DrawingItem> GetDrawingItems();
    List<ModelItem> GetModelItems();
    List<SheetItem> GetSheetItems();
    List<DocumentItem> GetDocumentItems();
    List<PropertyItem> GetPropertyItems();
    List<PluginPreferences> GetPluginDataList();
    string GetVersion();
    List<string> GetKeys();
    string GetValueOrDefault(string key, string defaultValue);
    Dictionary<string, string> GetDictionary(string key);
    byte[] GetBytes(string key);
    List<DrawingItem> GetItemsByKeys(List<string> keys);
    string GetTextValue(string key);
    Dictionary<Plugin_AbstractData, string> GetDataLabels();
}
