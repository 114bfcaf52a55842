/// <summary>
/// Plugin session that combines identity and the query set with a code and connection-state checks.
/// </summary>
internal interface IPluginSession : IIdentifiable, IQuerySet
{
    string GetCode();
    bool IsAuthenticated();
    bool IsConnected();
    bool IsOffline();
}
