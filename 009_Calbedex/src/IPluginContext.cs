using System;
using Calbedex.Plugins.Core.Shared.Services;

/// <summary>
/// Disposable plugin context. Initialize sets the server target, name and logging before use;
/// DisposeWebView is a separate teardown step from Dispose.
/// </summary>
public interface IPluginContext : IDisposable
{
    void AddHandlerA(EventHandler handler);
    void AddHandlerB(EventHandler handler);
    string GetName();
    void Initialize(ServerTarget target, string name, LogSettings logSettings);
    void UseService<ClientServiceType>(Action<ClientServiceType> action) where ClientServiceType : BaseClientService, new();
    void DisposeWebView();
    void RegisterCommands<ServiceCommandsType>(ServiceCommandsType commands) where ServiceCommandsType : PluginCommands;
    void SetUri(Uri address);
    void Reset();
    bool IsRunning();
    nint GetHandle();
    void SetHandle(nint handle);
}
