/*
 * Disposable service session that raises a closed event, starts transfers, and runs actions
 * against a client type it can construct. It also executes command objects and can be cancelled or
 * polled for its running state.
 */
using System;
using Calbedex.Plugins.Core.Shared.Services;

public interface IServiceSession : IDisposable
{
    void SubscribeClosed(EventHandler handler);
    void UnsubscribeClosed(EventHandler handler);
    string GetDisplayName();
    void BeginTransfer(UploadPackage package, string target, CallbackOptions options);
    void UseService<ClientServiceType>(Action<ClientServiceType> action) where ClientServiceType : BaseClientService, new();
    void Refresh();
    void ExecuteCommands<ServiceCommandsType>(ServiceCommandsType commands) where ServiceCommandsType : CommandBase;
    void SetEndpoint(Uri endpoint);
    void Cancel();
    bool IsRunning();
}
