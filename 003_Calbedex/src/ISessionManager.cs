/*
 * Disposable registry of service sessions. Sessions are added, removed, found by name, or taken as
 * the current or default one, and commands or service actions are routed to a given session.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Shared.Services;

internal interface ISessionManager : IDisposable
{
    void AddSession(IServiceSession session);
    void ClearSessions();
    void SendCommands<CommandType>(IServiceSession session, List<CommandType> commands, Uri endpoint) where CommandType : CommandBase;
    void RemoveSession(IServiceSession session);
    IServiceSession FindSession(string name);
    IServiceSession GetCurrentSession();
    IServiceSession GetDefaultSession();
    void Reconnect();
    /// <summary>
    /// The new() constraint means the client type can be constructed without arguments.
    /// </summary>
    void UseService<ClientServiceType>(IServiceSession session, Action<ClientServiceType> action) where ClientServiceType : BaseClientService, new();
    bool IsSessionValid(IServiceSession session);
    void SetStatusMessage(string message);
}
