/*
 * Carries one user, with message and result declared first.
 */
namespace NordeBex.ClientLib.UserService
{
    class ResponseUser
    {
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
        public ViewUser User;
    }
}
