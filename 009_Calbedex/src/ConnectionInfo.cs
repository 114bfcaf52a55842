/// <summary>
/// Holds the password as a plain string in memory.
/// </summary>
internal sealed class ConnectionInfo
{
    public string Host;
    public string UserName;
    public string Password;
}
