/// <summary>
/// Value type bundling a client session, web view options and a module list; because it is a
/// struct, each copy shares the same list instance.
/// </summary>
public struct CommandBinding {
	public IClientSession Session;
	public WebViewOptions Options;
	public System.Collections.Generic.List<CommandModule> Modules;
}
