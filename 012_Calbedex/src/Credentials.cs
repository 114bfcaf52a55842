/// <summary>
/// Pairs a user name with a password, both held as strings.
/// </summary>
internal sealed class Credentials
{
    public string UserName;
    public string Password;
}
