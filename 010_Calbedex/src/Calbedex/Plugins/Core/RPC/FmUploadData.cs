/*
 * Upload payload with building model ids, base building and base model ids, room-level mappings
 * and Commit3dFM options.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class FmUploadData
    {
        public List<long> BuildingModelIds;
        public long BuildingBaseId;
        public long BaseBuildingModelId;
        public List<RoomLevelMapping> RoomLevelMappings;
        public Commit3dFM BIMData;
    }
}
