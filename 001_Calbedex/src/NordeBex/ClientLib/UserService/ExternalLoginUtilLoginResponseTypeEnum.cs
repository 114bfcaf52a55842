/*
 * External login response kinds numbered 1 to 3; zero matches none.
 */
namespace NordeBex.ClientLib.UserService
{
    enum ExternalLoginUtilLoginResponseTypeEnum
    {
        Code = 1,
        Poll = 2,
        Token = 3
    }
}
