/*
 * Wraps login options with message and result.
 */
namespace NordeBex.ClientLib.UserService
{
    class ResponseLoginOptions
    {
        public LoginOptions Value;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
