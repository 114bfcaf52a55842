/// <summary>
/// Base for command groups; each subclass must supply its commands namespace.
/// </summary>
public abstract class RpcCommandGroup
{
    public abstract string CommandsNamespace { get; }
}
