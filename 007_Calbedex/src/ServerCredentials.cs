/// <summary>
/// Holds a host, a user name and a password as plain strings. The constructor routes each value
/// through its setter, and any of them can be replaced later the same way.
/// </summary>
internal sealed class ServerCredentials
{
    private string host;
    private string userName;
    private string password;

    public ServerCredentials(string host, string userName, string password)
    {
        SetHost(host);
        SetUserName(userName);
        SetPassword(password);
    }

    public string GetHost()
    {
        return host;
    }

    public void SetHost(string host)
    {
        this.host = host;
    }

    public string GetUserName()
    {
        return userName;
    }

    public void SetUserName(string userName)
    {
        this.userName = userName;
    }

    public string GetPassword()
    {
        return password;
    }

    public void SetPassword(string password)
    {
        this.password = password;
    }
}
