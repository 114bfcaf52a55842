/*
 * Holds a handle and the email one-time passcode details.
 */
namespace NordeBex.ClientLib.UserService
{
    class AuthorizeBegin
    {
        public string Handle;
        public EmailOnetimePasscodeBegin EotpBegin;
    }
}
