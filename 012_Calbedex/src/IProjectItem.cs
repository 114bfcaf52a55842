/*
 * Editable project item with get and set pairs for ID, name, description, lock, hidden, read-only,
 * parent, filters, owner and selection.
 */
using System.Collections.Generic;
public interface IProjectItem
{
    EntityId GetId();
    void SetId(EntityId id);
    string GetName();
    void SetName(string name);
    string GetDescription();
    void SetDescription(string description);
    bool IsLocked();
    void SetLocked(bool locked);
    bool IsHidden();
    void SetHidden(bool hidden);
    bool IsReadOnly();
    void SetReadOnly(bool readOnly);
    /// <summary>
    /// Parent and owner IDs are nullable longs, unlike the non-nullable EntityId of the item
    /// itself.
    /// </summary>
    long? GetParentId();
    void SetParentId(long? parentId);
    List<PluginFeature> GetFilters();
    void SetFilters(List<PluginFeature> filters);
    long? GetOwnerId();
    void SetOwnerId(long? ownerId);
    bool IsSelected();
    void SetSelected(bool selected);
}
