/*
 * Declares project records and session contracts. IProjectWorkspace gives the current project, its
 * IProjectApi and a session context, and ISessionContext also hands out an IProjectApi. Item state
 * is read and written through get/set pairs rather than properties.
 */
using System;
using System.Collections.Generic;

using Calbedex.Plugins.Core.Client.Shared.Models;

public interface IItemRecord
{
    EntityId GetKey();
    void SetKey(EntityId key);
    string GetName();
    void SetName(string name);
    string GetPath();
    void SetPath(string path);
    bool GetIsVisible();
    void SetIsVisible(bool value);
    bool GetIsLocked();
    void SetIsLocked(bool value);
    bool GetIsHidden();
    void SetIsHidden(bool value);
    /// <summary>
    /// Parent and project IDs are nullable, so a record can carry none and readers must handle
    /// null.
    /// </summary>
    long? GetParentId();
    void SetParentId(long? parentId);
    List<ItemCategory> GetTags();
    void SetTags(List<ItemCategory> tags);
    long? GetProjectId();
    void SetProjectId(long? projectId);
    bool GetIsEnabled();
    void SetIsEnabled(bool value);
}

public interface IIdentifiable
{
    EntityId GetId();
}

internal interface IRevisionItem : IBaseEntity
{
    CollectionHandle GetCollection();
    OwnerHandle GetOwner();
    bool GetIsActive();
    long GetRevision();
}

public interface IDisplayOptions
{
    bool GetIsEnabled();
    void SetIsEnabled(bool value);
    bool GetIsVisible();
    void SetIsVisible(bool value);
    bool GetIsExpanded();
    void SetIsExpanded(bool value);
}

public interface IProjectWorkspace
{
    ProjectInfo GetCurrentProject();
    IProjectApi GetProjectService();
    ProjectState GetSessionState();
    ISessionContext GetSessionContext();
    ProjectInfo OpenProject(CadProgram program, string path);
}

public interface ISessionContext
{
    /// <summary>
    /// Removal matches by delegate equality, so RemoveChangedHandler needs the same handler that
    /// was added.
    /// </summary>
    void AddChangedHandler(EventHandler<EventArgs> handler);
    void RemoveChangedHandler(EventHandler<EventArgs> handler);
    string GetTitle();
    IProjectApi GetProjectApi();
    string GetFilePath();
    string GetHash();
    /// <summary>
    /// The out flag reports whether the list is complete, so false means the pairs may be partial.
    /// A list of pairs also allows repeated keys.
    /// </summary>
    List<KeyValuePair<string, IItemRecord>> GetItemsWithKeys(out bool complete);
    void SetItemId(long id);
    void SetItemName(string name);
}

public interface IItemResolver
{
    ItemEntry ResolveItem(ItemSource source);
}

public interface IItemCollection
{
    void AddItem(ItemEntry item);
    void Clear();
}
