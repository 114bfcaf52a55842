/// <summary>
/// Base of a request sent to the platform's API; TResponse names the response type that
/// ApiClientBase.PostRequest reads back for it.
/// </summary>
internal abstract class EntityBase<TResponse>
{
}
