/// <summary>
/// Project info plus filters, a settings container, session and user. Progress, closed and error
/// handlers are attached and detached through paired Add and Remove methods rather than events,
/// beside refresh, item and flush calls.
/// </summary>
public interface IProjectContext : IProjectInfo
{
    FilterSet GetFilters();
    IServiceContainer GetSettings();
    SessionInfo GetSession();
    UserInfo GetUser();
    void AddProgressHandler(EventHandler<ProgressEventArgs> handler);
    void RemoveProgressHandler(EventHandler<ProgressEventArgs> handler);
    void AddClosedHandler(EventHandler<EventArgs> handler);
    void RemoveClosedHandler(EventHandler<EventArgs> handler);
    void AddErrorHandler(EventHandler<NotificationEventArgs> handler);
    void RemoveErrorHandler(EventHandler<NotificationEventArgs> handler);
    void Refresh();
    void AddItem(ProgressItem item);
    void RemoveItem(ProgressItem item);
    void Flush();
}
