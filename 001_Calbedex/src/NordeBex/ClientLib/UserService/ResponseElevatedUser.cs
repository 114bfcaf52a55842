/*
 * Wraps one elevated user with message and result.
 */
namespace NordeBex.ClientLib.UserService
{
    class ResponseElevatedUser
    {
        public ViewElevatedUser User;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
