using System;
using Calbedex.Plugins.Core.Shared.Services;

public interface IServiceSession : IDisposable
{
    void SubscribeClosed(EventHandler handler);
    void UnsubscribeClosed(EventHandler handler);
    string GetDisplayName();
    void BeginTransfer(UploadPackage package, string target, UploadOptions options);
    void UseService<ClientServiceType>(Action<ClientServiceType> action) where ClientServiceType : BaseClientService, new();
    void Refresh();
    void ExecuteCommands<ServiceCommandsType>(ServiceCommandsType commands) where ServiceCommandsType : CommandBase;
    void SetEndpoint(Uri endpoint);
    void Cancel();
    bool IsRunning();
}

/// <summary>
/// A struct, so each BeginTransfer call gets its own copy of these options and later edits by the
/// caller do not reach it.
/// </summary>
public struct UploadOptions
{
    public Action<string, Exception> ErrorHandler;
    /// <summary>
    /// Null leaves overwrite unspecified, which is a separate state from an explicit false.
    /// </summary>
    public bool? Overwrite;
    public Uri Endpoint;
}
