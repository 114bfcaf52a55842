/// <summary>
/// Base for commands sent through IRpcSession.SendCommands; each subclass supplies its own
/// CommandsNamespace.
/// </summary>
public abstract class CommandBase
{
    public abstract string CommandsNamespace { get; }
}
