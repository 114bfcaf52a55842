/*
 * Carries the user, metadata and auth string with message and result.
 */
namespace NordeBex.ClientLib.UserService
{
    class ResponseLoginAuthentication
    {
        public ViewUser User;
        public Metadata MetaData;
        public string Auth;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
