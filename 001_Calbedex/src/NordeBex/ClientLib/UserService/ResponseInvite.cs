/*
 * Carries an invite URL with message and result.
 */
namespace NordeBex.ClientLib.UserService
{
    class ResponseInvite
    {
        public string InviteURL;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
