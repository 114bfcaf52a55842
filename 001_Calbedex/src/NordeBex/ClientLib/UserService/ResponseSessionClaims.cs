/*
 * Wraps session claims with message and result.
 */
namespace NordeBex.ClientLib.UserService
{
    class ResponseSessionClaims
    {
        public UserSessionClaims Value;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
