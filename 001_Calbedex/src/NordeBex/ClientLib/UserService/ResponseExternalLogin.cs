/*
 * Reports whether external login is allowed or forced, its button text and redirect URL, with
 * message and result.
 */
namespace NordeBex.ClientLib.UserService
{
    class ResponseExternalLogin
    {
        public bool ExternalLoginAllowed;
        public bool ForceExternalLogin;
        public string LoginButtonText;
        public string redirectUrl;
        public string Message;
        public RemoteResponseExecutionResultEnum Result;
    }
}
