/// <summary>
/// Base for command groups; each subclass must supply its CommandsNamespace string.
/// </summary>
public abstract class CommandModule
{
    public abstract string CommandsNamespace { get; }
}
