/*
 * Holds three flags, a building base id and two mapping lists, which stay null until assigned.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class FmMetaData
    {
        public bool SubmitChanges;
        public bool ManualFmImport;
        public bool UpdateAreas;
        public int BuildingBaseId;
        public List<RevitFmRoomMapping> RoomMappings;
        public List<RoomLevelMapping> RoomLevelMappings;
    }
}
