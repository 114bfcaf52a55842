/*
 * Authentication method kinds with None at zero, then MFA and four specific methods.
 */
namespace NordeBex.ClientLib.UserService
{
    enum AuthenticationMethodReferenceEnum
    {
        None = 0,
        MFA = 1,
        Password = 2,
        EmailOneTimePassword = 3,
        TimebasedOneTimePassword = 4,
        AzureADMFA = 5
    }
}
