/*
 * Settings for an FM data transfer: three on-off flags, the building base id, and lists of room
 * mappings and room-level mappings.
 */
using System.Collections.Generic;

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
