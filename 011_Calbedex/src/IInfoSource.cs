/// <summary>
/// Anything that exposes an EntityId.
/// </summary>
public interface IInfoSource
{
    EntityId GetId();
}
