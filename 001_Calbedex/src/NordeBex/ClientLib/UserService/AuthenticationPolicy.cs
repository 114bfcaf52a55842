/*
 * Ties a domain name to a realm id and whether external login is forced.
 */
namespace NordeBex.ClientLib.UserService
{
    class AuthenticationPolicy
    {
        public string DomainName;
        public bool ForceExternalLogin;
        public int RealmID;
    }
}
