/// <summary>
/// Bundles a host address with the user name and token used to connect.
/// </summary>
internal sealed class ConnectionInfo
{
    public string Host;
    public string UserName;
    public string Token;
}
