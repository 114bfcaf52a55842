/*
 * Login modes numbered 1 to 4; zero matches none.
 */
namespace NordeBex.ClientLib.UserService
{
    enum LoginOptionsLoginModeEnum
    {
        Password = 1,
        External = 2,
        TimebasedOnetimePassword = 3,
        EmailOnetimePassword = 4
    }
}
