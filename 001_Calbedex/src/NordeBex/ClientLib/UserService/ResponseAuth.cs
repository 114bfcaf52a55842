/*
 * Carries an auth string with the shared message and result fields.
 */
namespace NordeBex.ClientLib.UserService
{
    class ResponseAuth
    {
        public string Auth;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
