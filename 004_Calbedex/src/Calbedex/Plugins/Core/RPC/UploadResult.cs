/*
 * Holds the building model base ID and model ID an upload produced, plus per-drawing results.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class UploadResult
    {
        public int BuildingModelBaseID { get; set; }

        public int BuildingModelID { get; set; }

        public List<UploadResultDrawingInfo> Drawings { get; set; }
    }
}
