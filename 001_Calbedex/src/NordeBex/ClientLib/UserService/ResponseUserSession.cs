/*
 * Wraps a user session with message and result.
 */
namespace NordeBex.ClientLib.UserService
{
    class ResponseUserSession
    {
        public UserSession Value;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
