/*
 * Declares project access addressed by EntityId keys: reading, creating, saving and removing item
 * records, plus sheets, folder files, session, license, comments, permissions and linked items.
 * CreateItemKey builds a key from a parent key and a name, and several calls take a long project
 * ID.
 */
using System.Collections.Generic;

public interface IProjectApi
{
    List<IItemRecord> GetItemRecords();
    IItemRecord GetItem(EntityId key);
    List<ItemGroup> GetSheetList();
    List<FileEntry> GetFileList(long folderId);
    IDisplayOptions GetDisplayOptions(long projectId);
    SessionInfo GetSession();
    IItemRecord GetCurrentItem();
    UserSettingsRecord GetUserSettings();
    EntityId CreateItemKey(EntityId parentKey, string name);
    void RemoveItem(EntityId key);
    LicenseInfo GetLicenseStatus(long projectId, List<LicenseFilter> filters);
    CommentThread GetCommentThreads(long projectId, List<CommentRequest> requests);
    void SaveItem(EntityId key, SaveRequest request, List<SaveItemPayload> payloads, long projectId);
    PermissionInfo GetPermissions(EntityId key, List<PermissionRequest> requests);
    LinkedItemResult GetLinkedItems(EntityId key, List<long> ids);
}
