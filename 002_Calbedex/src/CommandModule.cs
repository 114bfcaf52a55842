/// <summary>
/// Base type whose subclasses each supply a command namespace string.
/// </summary>
public abstract class CommandModule
{
    public abstract string CommandsNamespace
    {
        get;
    }
}
