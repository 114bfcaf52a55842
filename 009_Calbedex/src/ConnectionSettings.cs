/// <summary>
/// Holds login details for a connection: a user name, a password, a token and a flag for
/// remembering the login. Each getter returns exactly what its setter last stored, with no checks,
/// so the strings stay null and the flag false until set.
/// </summary>
internal sealed class ConnectionSettings
{
    #region Getter and setter
    public string GetUserName()
    {
        return userName;
    }

    public void SetUserName(string userName)
    {
        this.userName = userName;
    }

    public bool GetRememberLogin()
    {
        return rememberLogin;
    }

    public void SetRememberLogin(bool rememberLogin)
    {
        this.rememberLogin = rememberLogin;
    }

    public string GetPassword()
    {
        return password;
    }

    public void SetPassword(string password)
    {
        this.password = password;
    }

    public string GetToken()
    {
        return token;
    }

    public void SetToken(string token)
    {
        this.token = token;
    }
    #endregion

    #region Private variables
    private string userName;
    private bool rememberLogin;
    private string password;
    private string token;
    #endregion
}
