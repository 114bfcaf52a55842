/// <summary>
/// Host queries for product name, environment, version and user name, for cancel, connection and
/// login state, and for whether a module is enabled, with a default.
/// </summary>
public interface IPluginHost { string GetProductName(); Calbedex.Plugins.Core.RPC.Environment GetEnvironment(); bool IsCancelled(); bool IsConnected(); bool IsLoggedIn(); bool IsModuleEnabled(ModuleKind module, bool defaultValue); string GetVersion(); string GetUserName(); }
