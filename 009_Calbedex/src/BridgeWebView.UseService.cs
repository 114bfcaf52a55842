using System;

public sealed partial class BridgeWebView
{
    /// <summary>
    /// Blocks the calling thread until the page has registered the service (see GetServiceAsync),
    /// then hands it to the action; callers run it on a worker thread.
    /// </summary>
    public void UseService<ClientServiceType>(Action<ClientServiceType> action) where ClientServiceType : ServiceClientBase, new()
    {
        action(GetServiceAsync<ClientServiceType>().Result);
    }
}
