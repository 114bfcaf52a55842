public abstract partial class XmlApiClientBase
{
    /// <summary>
    /// The form that FmRpcClient and its siblings call: a base URL and whether to send through
    /// HttpClient, with no endpoint path.
    /// </summary>
    protected XmlApiClientBase(string baseUrl, bool useHttpClient) : this(baseUrl, null, useHttpClient)
    {
    }
}
