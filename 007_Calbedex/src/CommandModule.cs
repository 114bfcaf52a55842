/// <summary>
/// Base for groups of commands, where each subclass must supply the CommandsNamespace string.
/// </summary>
public abstract class CommandModule {
	public abstract string CommandsNamespace { get; }
}
