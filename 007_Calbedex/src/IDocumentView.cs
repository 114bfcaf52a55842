/// <summary>
/// Document view that extends IPluginHost with access to the service locator, the service hub,
/// environment settings and host context. Handlers for operations, document changes and environment
/// changes come in pairs, where each Add has a matching Remove that takes the handler to detach. It
/// can refresh itself and keeps access items that can be added, removed or cleared.
/// </summary>
public interface IDocumentView : IPluginHost {
    ServiceLocator GetServiceLocator();
    IServiceHub GetServiceHub();
    EnvironmentSettings GetEnvironmentSettings();
    HostContext GetHostContext();
    void AddOperationHandler(System.EventHandler<OperationEventArgs> handler);
    void RemoveOperationHandler(System.EventHandler<OperationEventArgs> handler);
    void AddDocumentChangedHandler(System.EventHandler<System.EventArgs> handler);
    void RemoveDocumentChangedHandler(System.EventHandler<System.EventArgs> handler);
    void AddEnvironmentChangedHandler(System.EventHandler<EnvironmentEventArgs> handler);
    void RemoveEnvironmentChangedHandler(System.EventHandler<EnvironmentEventArgs> handler);
    void Refresh();
    void AddAccessItem(AccessItem item);
    void RemoveAccessItem(AccessItem item);
    void ClearAccessItems();
}
