/*
 * Disposable RPC session manager that holds client sessions by string key, sends commands to
 * endpoints and runs client-service actions.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Shared.Services;

public interface IRpcSession : IDisposable
{
    void Connect(IClientSession session);
    void Disconnect();
    /// <summary>
    /// CommandType must derive from CommandBase, so each command carries a CommandsNamespace.
    /// </summary>
    void SendCommands<CommandType>(IClientSession session, List<CommandType> commands, Uri endpoint) where CommandType : CommandBase;
    void Subscribe(IClientSession session);
    IClientSession GetSession(string key);
    IClientSession GetCurrentSession();
    IClientSession CreateSession();
    void Reset();
    /// <summary>
    /// ClientServiceType must derive from BaseClientService and have a parameterless constructor.
    /// </summary>
    void UseClientService<ClientServiceType>(IClientSession session, Action<ClientServiceType> action) where ClientServiceType : BaseClientService, new();
    bool IsActive(IClientSession session);
    void RemoveSession(string key);
    nint GetHandle();
}
