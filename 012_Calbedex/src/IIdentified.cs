/// <summary>
/// Exposes the EntityId that identifies an object; IAnnotatedItem and IReportItem extend it.
/// </summary>
public interface IIdentified
{
    EntityId GetId();
}
