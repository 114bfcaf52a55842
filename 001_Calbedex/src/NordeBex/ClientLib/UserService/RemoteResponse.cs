/*
 * A message with an execution result code and no payload.
 */
namespace NordeBex.ClientLib.UserService
{
    class RemoteResponse
    {
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
