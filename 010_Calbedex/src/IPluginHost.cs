/*
 * Disposable plugin host contract covering state-change subscription, plugin loading, service and
 * command registration, navigation, refresh, readiness and a native handle. Services must be
 * BaseClientService subclasses with parameterless constructors.
 */
using System;

public interface IPluginHost : IDisposable
{
  void AddStateChanged(EventHandler handler);

  void RemoveStateChanged(EventHandler handler);

  string GetVersion();

  void LoadPlugin(bwf plugin, string path, CallbackOptions options);

  void ExecuteWithService<ClientServiceType>(Action<ClientServiceType> action) where ClientServiceType : Calbedex.Plugins.Core.Shared.Services.BaseClientService, new();

  void Start();

  void RegisterCommands<ServiceCommandsType>(ServiceCommandsType commands) where ServiceCommandsType : ModuleCommandSet;

  void NavigateTo(Uri uri);

  void Refresh();

  bool IsReady();

  IntPtr GetHandle();

  void SetHandle(IntPtr handle);
}
