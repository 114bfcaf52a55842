/// <summary>
/// Single Reload method for objects that can be reloaded on demand.
/// </summary>
internal interface IRefreshable
{
    void Reload();
}
