/*
 * Bundles building model ids, two base ids, room-level mappings and a Commit3d with its model,
 * building and display flags.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class FmUploadData
    {
        public List<int> BuildingModelIds;
        public int BuildingBaseId;
        public int BaseBuildingModelId;
        public List<RoomLevelMapping> RoomLevelMappings;
        public Commit3d BIMData;
    }
}
