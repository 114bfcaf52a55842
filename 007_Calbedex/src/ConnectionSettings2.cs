/// <summary>
/// Plain connection settings made up of host, user name, an SSL flag and a remember-me flag.
/// </summary>
internal sealed class ConnectionSettings2 {
    public string Host;
    public string UserName;
    public bool UseSsl;
    public bool RememberMe;
}
