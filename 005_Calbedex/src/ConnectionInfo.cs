/// <summary>
/// Carries a user name and a token as two mutable public fields, both null until set.
/// </summary>
internal sealed class ConnectionInfo
{
    public string UserName;
    public string Token;
}
