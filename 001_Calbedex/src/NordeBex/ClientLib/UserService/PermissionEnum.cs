/*
 * Two permissions, read and write, numbered 1 and 2.
 */
namespace NordeBex.ClientLib.UserService
{
    enum PermissionEnum
    {
        AdminRead = 1,
        AdminWrite = 2
    }
}
