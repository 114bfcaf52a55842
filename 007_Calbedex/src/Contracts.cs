/*
 * Declares interfaces for several kinds of objects: font metric lookups indexed by glyph position,
 * file nodes with file types and properties, keyed collections bound to item events, items
 * carrying a modification time, and project entries that raise change events and report their
 * details.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Comments.Models;

public interface IFontMetrics
{
    RenderMode GetRenderMode();

    bool IsLoaded();

    bool HasKerning();

    double GetScale();

    double GetWidthAt(uint index);

    BoundingBox2 GetRowAt(uint index);

    char GetCharAt(uint index);

    uint GetIndexOf(char character);

    double GetDistance(uint first, uint second);

    double GetHeightAt(uint index);

    List<List<Vector2>> GetGroupsAt(uint index);

    /// <summary>
    /// Both TryResolve overloads follow the try pattern, returning a bool and handing the value
    /// back through out.
    /// </summary>
    bool TryResolve(PathLabel label, bool strict, out string result);

    bool TryResolve(string name, out string result);

    /// <summary>
    /// FillCounts writes into an array the caller passes in, so the caller creates and sizes it.
    /// </summary>
    void FillCounts(uint index, int[] counts);

    uint GetNextIndex(uint index);

    void Reset();
}

public interface IFileNode : IUserHolder
{
    string GetName();

    List<ViewFileType> GetFileTypes();

    FieldType GetFieldType();

    bool IsSelected();

    List<KeyValueStringString> GetProperties();
}

internal interface IKeyedCollection<TKey, TItem>
{
    TKey GetSelectedKey();

    void Bind(TKey key, ItemEventArgs<TItem> args);

    void AddItems(ICollection<TItem> items);

    void RemoveKey(TKey key);
}

internal interface ITimestampedItem : IEntityReference, IRootSettings
{
    DateTime GetLastModified();
}

public interface IProjectEntry
{
    /// <summary>
    /// Change handlers are added and removed through methods, so a caller should remove the same
    /// handler instance it added.
    /// </summary>
    void AddChangedHandler(EventHandler<EventArgs> handler);

    void RemoveChangedHandler(EventHandler<EventArgs> handler);

    string GetName();

    IProjectRepository GetContainer();

    string GetTitle();

    string GetDescription();

    List<KeyValuePair<string, IItemDetails>> GetDetails(out bool isComplete);

    void SetIdentifier(long id);

    void SetIdentifier(string id);
}
