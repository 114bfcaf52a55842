/*
 * Wraps an AuthorizeBegin value with message and result.
 */
namespace NordeBex.ClientLib.UserService
{
    class ResponseAuthorizeBegin
    {
        public AuthorizeBegin Value;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
