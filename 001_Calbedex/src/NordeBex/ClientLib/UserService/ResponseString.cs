/*
 * Wraps a string value with message and result.
 */
namespace NordeBex.ClientLib.UserService
{
    class ResponseString
    {
        public string Value;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
