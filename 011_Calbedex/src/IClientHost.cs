using System;
using System.Collections.Generic;

/// <summary>
/// Hosts embedded web clients; dispose it to release the host.
/// </summary>
public interface IClientHost : IDisposable
{
    void Open(IClientSession p0);

    void Shutdown();

    /// <summary>
    /// Command groups must derive from RpcCommandGroup; the Uri gives where they load from.
    /// </summary>
    void LoadCommands<CommandType>(IClientSession p0, List<CommandType> p1, Uri p2) where CommandType : RpcCommandGroup;

    void Attach(IClientSession p0);

    IClientSession GetSession(string p0);

    IClientSession GetCurrentSession();

    IClientSession GetDefaultSession();

    void Initialize();

    /// <summary>
    /// The new() constraint lets the host create the service before passing it to the callback.
    /// </summary>
    void UseService<ClientServiceType>(IClientSession p0, Action<ClientServiceType> p1) where ClientServiceType : Calbedex.Plugins.Core.Shared.Services.BaseClientService, new();

    bool IsConnected(IClientSession p0);

    void Navigate(string p0);

    /// <summary>
    /// Native window handle as a pointer-sized integer.
    /// </summary>
    nint GetWindowHandle();
}
