using System.Collections.Generic;
using System;

namespace Calbedex.Plugins.Core.RPC
{
    public class FmMetaData
    {
        public bool SubmitChanges;

        public bool ManualFmImport;

        public bool UpdateAreas;

        public long BuildingBaseId;

        public List<RevitFmRoomMapping> RoomMappings;

        public List<RoomLevelMapping> RoomLevelMappings;
    }
}
