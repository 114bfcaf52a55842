/// <summary>
/// An item of the list service (IListClient), as the service sends it.
/// </summary>
internal sealed class SiteRight
{
}
