using NordeBex.ClientLib.UserService;

/// <summary>
/// The user service's claims request.
/// </summary>
internal static class ServiceChannelClaims
{
    /// <summary>
    /// The claims (user, sign-in methods, validity) of a session. The user service's claims command
    /// and its parameter are named nowhere in the add-in, so the request cannot be sent: the
    /// answer is a failure without claims, which grants nothing (no user, no MFA).
    /// </summary>
    public static ResponseSessionClaims LoginSessionGetClaims(this ServiceChannel channel, string sessionKey)
    {
        return new ResponseSessionClaims { Result = RemoteResponseExecutionResultEnum.Fail };
    }
}
