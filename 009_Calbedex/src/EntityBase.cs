/// <summary>
/// A request body sent to the platform's web API; TResponse is the type its reply is read as.
/// </summary>
internal abstract class EntityBase<TResponse>
{
}
