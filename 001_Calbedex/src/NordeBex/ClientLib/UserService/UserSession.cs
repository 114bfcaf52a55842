/*
 * Holds session claims, a resource string and an access token.
 */
namespace NordeBex.ClientLib.UserService
{
    class UserSession
    {
        public UserSessionClaims Claims;
        public string Resource;
        public string AccessToken;
    }
}
