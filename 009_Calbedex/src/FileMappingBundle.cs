/*
 * Holds a group of related objects that callers share: a registry, an index, several lists, two
 * lookup dictionaries and a host-service source. Each field has a get/set pair that stores and
 * returns the reference as given. A caller that changes a returned list or dictionary therefore
 * changes the one the bundle holds. Nothing is created up front, so every getter returns null
 * until its setter runs. GetPendingBoxes is the only derived member; it asks the box source each
 * time it is called.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class FileMappingBundle
{
    private NameRegistry _session;
    private FileMappingIndex _workspace;
    private List<PluginConfig> _documents;
    private List<ProjectInfo> _attachments;
    private List<ProjectInfoRecord> _revisions;
    private List<RecordSummary> _comments;
    private List<PluginWeb_Folder> _folders;
    private IHostServices _boxSource;
    private Dictionary<string, PluginWeb_BoxData> _boxDataByName;
    /// <summary>
    /// Maps a project identifier to the users listed for it; the bundle never fills or reads this
    /// map itself.
    /// </summary>
    private Dictionary<Identifier2, List<ICalbedexUser>> _boxesByProject;

    public NameRegistry GetSession()
    {
        return _session;
    }

    public void SetSession(NameRegistry session)
    {
        _session = session;
    }

    public FileMappingIndex GetWorkspace()
    {
        return _workspace;
    }

    public void SetWorkspace(FileMappingIndex workspace)
    {
        _workspace = workspace;
    }

    public List<PluginConfig> GetDocuments()
    {
        return _documents;
    }

    public void SetDocuments(List<PluginConfig> documents)
    {
        _documents = documents;
    }

    public List<ProjectInfo> GetAttachments()
    {
        return _attachments;
    }

    public void SetAttachments(List<ProjectInfo> attachments)
    {
        _attachments = attachments;
    }

    public List<ProjectInfoRecord> GetRevisions()
    {
        return _revisions;
    }

    public void SetRevisions(List<ProjectInfoRecord> revisions)
    {
        _revisions = revisions;
    }

    public List<RecordSummary> GetComments()
    {
        return _comments;
    }

    public void SetComments(List<RecordSummary> comments)
    {
        _comments = comments;
    }

    public List<PluginWeb_Folder> GetFolders()
    {
        return _folders;
    }

    public void SetFolders(List<PluginWeb_Folder> folders)
    {
        _folders = folders;
    }

    public IHostServices GetBoxSource()
    {
        return _boxSource;
    }

    public void SetBoxSource(IHostServices boxSource)
    {
        _boxSource = boxSource;
    }

    public Dictionary<string, PluginWeb_BoxData> GetBoxDataByName()
    {
        return _boxDataByName;
    }

    public void SetBoxDataByName(Dictionary<string, PluginWeb_BoxData> boxDataByName)
    {
        _boxDataByName = boxDataByName;
    }

    public Dictionary<Identifier2, List<ICalbedexUser>> GetBoxesByProject()
    {
        return _boxesByProject;
    }

    public void SetBoxesByProject(Dictionary<Identifier2, List<ICalbedexUser>> boxesByProject)
    {
        _boxesByProject = boxesByProject;
    }

    /// <summary>
    /// The result is never null. A null source and a null result from GetTypes both become a new
    /// empty list, so callers can loop without a null check.
    /// </summary>
    public List<ICalbedexUser> GetPendingBoxes()
    {
        IHostServices source = GetBoxSource();
        List<ICalbedexUser> boxes = source != null ? source.GetTypes() : null;
        if (boxes == null)
        {
            // This list is built on each such call and is not stored, so adding to it does not
            // change the bundle.
            boxes = new List<ICalbedexUser>();
        }
        return boxes;
    }
}
