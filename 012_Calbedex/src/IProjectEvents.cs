/// <summary>
/// Project identity and selection: name, ID and GUID as strings, a refresh handler, pending items
/// with a has-more flag, and selection by numeric or string ID.
/// </summary>
public interface IProjectEvents
{
    void AddRefreshHandler(EventHandler<EventArgs> handler);
    void RemoveRefreshHandler(EventHandler<EventArgs> handler);
    string GetProjectName();
    IProjectService GetProjectService();
    string GetProjectId();
    string GetProjectGuid();
    List<KeyValuePair<string, IProjectItem>> GetPendingItems(out bool hasMore);
    void SelectProject(long projectId);
    void SelectProject(string projectId);
}
