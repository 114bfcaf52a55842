using System;
using System.Collections.Generic;
using System.Threading.Tasks;

/// <summary>
/// Handlers added through the Add methods are detached through the matching Remove methods.
/// </summary>
public interface IViewHost : IFileAccessPolicy
{
    ModuleRegistry GetViewModel();
    IWorkspace GetToolbar();
    BuildConfiguration GetPanel();
    ProjectAccessor GetState();
    void AddActivated(EventHandler<ActivationArgs> handler);
    void RemoveActivated(EventHandler<ActivationArgs> handler);
    void AddLoaded(EventHandler<EventArgs> handler);
    void RemoveLoaded(EventHandler<EventArgs> handler);
    void AddClosed(EventHandler<ItemEventArgs> handler);
    void RemoveClosed(EventHandler<ItemEventArgs> handler);
    void Show();
    void AddChild(UploadItem item);
    void RemoveChild(UploadItem item);
    void Refresh();
}
