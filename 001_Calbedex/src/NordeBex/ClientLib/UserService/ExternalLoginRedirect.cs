/*
 * Holds an external login redirect URL and a temporary session token.
 */
namespace NordeBex.ClientLib.UserService
{
    class ExternalLoginRedirect
    {
        public string ExternalLoginRedirectUrl;
        public string TemporarySessionToken;
    }
}
