/*
 * An identity value string paired with its kind.
 */
namespace NordeBex.ClientLib.UserService
{
    class UserIdentity
    {
        public UserIdentityTypeEnum ValueType;
        public string Value;
    }
}
