/*
 * Wraps a boolean value with message and result.
 */
namespace NordeBex.ClientLib.UserService
{
    class ResponseBoolean
    {
        public bool Value;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
