using System.Collections.Generic;
using System;

namespace Calbedex.Plugins.Core.RPC
{
    public class FmUploadData
    {
        public List<long> BuildingModelIds;

        public long BuildingBaseId;

        public long BaseBuildingModelId;

        public List<RoomLevelMapping> RoomLevelMappings;

        /// <summary>
        /// The BIM commit details travel with the upload.
        /// </summary>
        public Commit3dFM BIMData;
    }
}
