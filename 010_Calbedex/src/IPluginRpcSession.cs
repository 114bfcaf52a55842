using System;
using System.Collections.Generic;
using System.ComponentModel;

public interface IPluginRpcSession : IDisposable
{
    void AddRequest(IPluginHost host);

    void Reset();

    void UploadCommands<CommandType>(IPluginHost host, List<CommandType> commands, Uri endpoint) where CommandType : ModuleCommandSet;

    void RemoveRequest(IPluginHost host);

    IPluginHost GetRequest(string name);

    IPluginHost GetCurrentRequest();

    IPluginHost GetLastRequest();

    void Flush();

    /// <summary>
    /// The new() constraint requires the service type to have a public parameterless constructor.
    /// </summary>
    void InvokeService<ClientServiceType>(IPluginHost host, Action<ClientServiceType> action) where ClientServiceType : Calbedex.Plugins.Core.Shared.Services.BaseClientService, new();

    bool ContainsRequest(IPluginHost host);

    void RemoveByName(string name);

    IntPtr GetHandle();
}
