using System.Collections.Generic;
using System;

namespace Calbedex.Plugins.Core.RPC
{
    public class RoomLevelMapping
    {
        public string RoomUniqueId;
        public string LevelUniqueId;
    }
}
