/*
 * A code string paired with the kind of code it is.
 */
namespace NordeBex.ClientLib.UserService
{
    class UserAuthenticationInput
    {
        public UserAuthenticationInputTypeEnum CodeType;
        public string Code;
    }
}
