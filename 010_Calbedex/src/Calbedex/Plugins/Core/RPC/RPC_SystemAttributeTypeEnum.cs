/*
 * Room attribute kinds numbered from 1, so the default value 0 has no named member.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public enum RPC_SystemAttributeTypeEnum : int
    {
        RoomName = 1,
        RoomNumber = 2,
        RoomCategory = 3,
        RoomSubCategory = 4,
        RoomUser = 5,
        RoomSubUser = 6,
    }
}
