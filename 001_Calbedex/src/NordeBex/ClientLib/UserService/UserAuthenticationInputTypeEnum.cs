/*
 * Input code kinds valued 1, 2 and 4; no member has 0 or 3.
 */
namespace NordeBex.ClientLib.UserService
{
    enum UserAuthenticationInputTypeEnum
    {
        HashedPassword = 1,
        EmailOnetimePassword = 2,
        TimebasedOneTimePassword = 4
    }
}
