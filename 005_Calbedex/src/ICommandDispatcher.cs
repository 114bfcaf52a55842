/*
 * Manages client sessions: it registers and removes them, looks them up by key or as the current
 * or default session, runs typed command modules against a base URI, and lends typed client
 * services to actions. It is disposable, so its owner must dispose it.
 */
using System;
using System.Collections.Generic;

public interface ICommandDispatcher : IDisposable
{
    void Register(IClientSession session);
    void ClearRegistrations();
    void RunCommands<CommandType>(IClientSession session, List<CommandType> commands, Uri baseUri) where CommandType : CommandModule;
    void Execute(IClientSession session);
    IClientSession GetSession(string key);
    IClientSession GetCurrent();
    IClientSession GetDefault();
    void Initialize();
    /// <summary>
    /// The new() constraint lets the dispatcher construct the service itself before handing it to
    /// the action.
    /// </summary>
    void UseService<ClientServiceType>(IClientSession session, Action<ClientServiceType> action) where ClientServiceType : Calbedex.Plugins.Core.Shared.Services.BaseClientService, new();
    bool CanExecute(IClientSession session);
    void Remove(string key);
    IntPtr GetHandle();
}
