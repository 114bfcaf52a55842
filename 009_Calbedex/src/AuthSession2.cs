/// <summary>
/// The signed-in user's cached platform settings: the server the user last worked on, found
/// through the platform's server directory.
/// </summary>
internal static class AuthSession2
{
    /// <summary>
    /// The server directory's client is not part of this add-in, so no user's server can be found
    /// here: the answer is no cached settings (null), and the session connects afresh.
    /// </summary>
    public static ConfigProvider Open(string userGuid, string sessionKey, BuildConfiguration configuration)
    {
        FileLogger.Debug("No server directory: no cached settings for " + userGuid, null);
        return null;
    }
}
