/*
 * Holds the working state of an upload session: the session, the workspace, the item, audit,
 * review, change and folder lists, the current user, and box data with its links. Every setter
 * stores the given reference as it is and every getter returns it, so callers share the same lists
 * and dictionaries. Each field reads null until its setter is called. GetUserAssignments is the
 * one derived value and is read from the current user.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class UploadState2
{
    private ReferenceRegistry _session;
    private DropdownContext _workspace;
    private List<CadModel2> _items;
    private List<ProjectDetails> _audits;
    private List<LayoutRecord> _reviews;
    private List<ProductDetails> _changes;
    private List<PluginWeb_Folder> _folders;
    private IItemCollector _currentUser;
    private Dictionary<string, PluginWeb_BoxData> _boxes;
    /// <summary>
    /// Box link lists keyed by EntityId, so lookups depend on how EntityId implements equality and
    /// hashing.
    /// </summary>
    private Dictionary<EntityId, List<IProjectSettings>> _boxLinks;

    public ReferenceRegistry GetSession()
    {
        return this._session;
    }

    public void SetSession(ReferenceRegistry session)
    {
        this._session = session;
    }

    public DropdownContext GetWorkspace()
    {
        return this._workspace;
    }

    public void SetWorkspace(DropdownContext workspace)
    {
        this._workspace = workspace;
    }

    public List<CadModel2> GetItemList()
    {
        return this._items;
    }

    public void SetItemList(List<CadModel2> items)
    {
        this._items = items;
    }

    public List<ProjectDetails> GetAuditList()
    {
        return this._audits;
    }

    public void SetAuditList(List<ProjectDetails> audits)
    {
        this._audits = audits;
    }

    public List<LayoutRecord> GetReviewList()
    {
        return this._reviews;
    }

    public void SetReviewList(List<LayoutRecord> reviews)
    {
        this._reviews = reviews;
    }

    public List<ProductDetails> GetChangeList()
    {
        return this._changes;
    }

    public void SetChangeList(List<ProductDetails> changes)
    {
        this._changes = changes;
    }

    public List<PluginWeb_Folder> GetFolderList()
    {
        return this._folders;
    }

    public void SetFolderList(List<PluginWeb_Folder> folders)
    {
        this._folders = folders;
    }

    public IItemCollector GetCurrentUser()
    {
        return this._currentUser;
    }

    public void SetCurrentUser(IItemCollector currentUser)
    {
        this._currentUser = currentUser;
    }

    public Dictionary<string, PluginWeb_BoxData> GetBoxes()
    {
        return this._boxes;
    }

    public void SetBoxes(Dictionary<string, PluginWeb_BoxData> boxes)
    {
        this._boxes = boxes;
    }

    public Dictionary<EntityId, List<IProjectSettings>> GetBoxLinks()
    {
        return this._boxLinks;
    }

    public void SetBoxLinks(Dictionary<EntityId, List<IProjectSettings>> boxLinks)
    {
        this._boxLinks = boxLinks;
    }

    /// <summary>
    /// Returns the current user's GetFields result, or a fresh empty list when there is no user or
    /// GetFields returns null, so callers never get null. Items added to that fresh list are not
    /// stored anywhere.
    /// </summary>
    public List<IProjectSettings> GetUserAssignments()
    {
        IItemCollector currentUser = this.GetCurrentUser();
        List<IProjectSettings> assignments = currentUser != null ? currentUser.GetFields() : null;
        if (assignments == null)
        {
            assignments = new List<IProjectSettings>();
        }
        return assignments;
    }
}
