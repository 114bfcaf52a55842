using System.Collections.Generic;
using System;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// The values start at 1, so 0 is not a valid type and is what an unset field holds.
    /// </summary>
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
