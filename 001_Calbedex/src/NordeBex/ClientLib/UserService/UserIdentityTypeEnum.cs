/*
 * Identity kinds; declared order differs from value, as LegacyAuth is 3 and Bearer 2.
 */
namespace NordeBex.ClientLib.UserService
{
    enum UserIdentityTypeEnum
    {
        Login = 1,
        LegacyAuth = 3,
        Bearer = 2
    }
}
