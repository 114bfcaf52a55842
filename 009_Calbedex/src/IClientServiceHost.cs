using System;
using Calbedex.Plugins.Core.Shared.Services;
using System.Collections.Generic;

/// <summary>
/// Disposable host for plugin contexts; a context should be registered before commands or services
/// are run against it.
/// </summary>
public interface IClientServiceHost : IDisposable
{
    void RegisterContext(IPluginContext context);
    void Start();
    /// <summary>
    /// Runs the commands against the given address within the given context.
    /// </summary>
    void RunCommands<CommandType>(IPluginContext context, List<CommandType> commands, Uri address) where CommandType : PluginCommands;
    /// <summary>
    /// Creates the tool window the options (RenderOptions) describe and runs their command groups in it.
    /// </summary>
    IPluginContext RunCommands<OptionsType>(OptionsType options);
    void UnregisterContext(IPluginContext context);
    IPluginContext GetContext(string name);
    IPluginContext GetActiveContext();
    IPluginContext CreateContext();
    void Stop();
    /// <summary>
    /// The service type needs a public parameterless constructor, because the new() constraint
    /// requires one and the action receives that instance.
    /// </summary>
    void UseService<ClientServiceType>(IPluginContext context, Action<ClientServiceType> action) where ClientServiceType : BaseClientService, new();
    bool IsRunning(IPluginContext context);
    nint GetOwnerHandle();
    void CloseActiveWindow();
}
