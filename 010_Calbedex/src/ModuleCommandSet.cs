/// <summary>
/// Base for command sets; each subclass must report its commands namespace.
/// </summary>
public abstract class ModuleCommandSet
{
    public abstract string CommandsNamespace
    {
        get;
    }
}
