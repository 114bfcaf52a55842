/*
 * Six room attribute kinds numbered 1 to 6; zero matches none.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public enum RPC_SystemAttributeTypeEnum
    {
        RoomName = 1,
        RoomNumber = 2,
        RoomCategory = 3,
        RoomSubCategory = 4,
        RoomUser = 5,
        RoomSubUser = 6
    }
}
