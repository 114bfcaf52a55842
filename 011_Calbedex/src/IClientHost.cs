/*
 * Hosts client sessions and a window: sessions are opened, attached, looked up by key, or fetched
 * as the current or default session, and command groups are loaded into a session against a base
 * URI. UseService runs an action against a client service type that the new() constraint requires
 * to have a public parameterless constructor. The host is disposable and also has Initialize,
 * Shutdown, navigation, a connection check and a native window handle.
 */
using System;
using System.Collections.Generic;

public interface IClientHost : IDisposable
{
    void Open(IClientSession session);

    void Shutdown();

    /// <summary>
    /// Generic over the command group type, so a list of any RpcCommandGroup subclass can be
    /// loaded, and each group in it exposes its CommandsNamespace.
    /// </summary>
    void LoadCommands<CommandType>(IClientSession session, List<CommandType> commands, Uri baseUri) where CommandType : RpcCommandGroup;

    void Attach(IClientSession session);

    IClientSession GetSession(string key);

    IClientSession GetCurrentSession();

    IClientSession GetDefaultSession();

    void Initialize();

    void UseService<ClientServiceType>(IClientSession session, Action<ClientServiceType> action) where ClientServiceType : Calbedex.Plugins.Core.Shared.Services.BaseClientService, new();

    bool IsConnected(IClientSession session);

    void Navigate(string url);

    nint GetWindowHandle();
}
