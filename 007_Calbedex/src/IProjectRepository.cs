/// <summary>
/// Repository for project items and the settings around them. Reads cover items (all, by ID or
/// current), folders, property values per folder, toggle settings, connection settings and a slot.
/// CreateItem returns the new item's ID under a given parent, and DeleteItem removes an item by ID.
/// Project-scoped calls apply export options, save item DTOs, update styles with ranges, resolve
/// paths and select items, each returning its own result type.
/// </summary>
public interface IProjectRepository {
    System.Collections.Generic.List<IItemDetails> GetItems();
    IItemDetails GetItem(EntityId id);
    System.Collections.Generic.List<BoxFolder> GetFolders();
    System.Collections.Generic.List<BoxPropertyValue> GetPropertyValues(long folderId);
    IToggleSettings GetToggleSettings(long id);
    ConnectionSettings GetConnectionSettings();
    IItemDetails GetCurrentItem();
    NullableSlot GetSlot();
    EntityId CreateItem(EntityId parentId, string name);
    void DeleteItem(EntityId id);
    FilterState ApplyExportOptions(long projectId, System.Collections.Generic.List<ExportOptions3> options);
    ExportFailure SaveItems(long projectId, System.Collections.Generic.List<ItemDto> items);
    void UpdateStyle(EntityId id, StyleState style, System.Collections.Generic.List<ExportRange> ranges, long projectId);
    PathSettings ResolvePaths(EntityId id, System.Collections.Generic.List<PathEntry> entries);
    SelectionResult SelectItems(EntityId id, System.Collections.Generic.List<long> itemIds);
}
