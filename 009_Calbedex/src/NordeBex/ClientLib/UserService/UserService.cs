/*
 * Declares a record of a client's IP address and user agent, and authentication-method codes fixed
 * explicitly from 0 to 5.
 */
namespace NordeBex.ClientLib.UserService;
internal class AgentInformation
{
    public string IPAddress;
    public string UserAgent;
}
internal enum AuthenticationMethodReferenceEnum
{
    None = 0,
    MFA = 1,
    Password = 2,
    EmailOneTimePassword = 3,
    TimebasedOneTimePassword = 4,
    AzureADMFA = 5
}
