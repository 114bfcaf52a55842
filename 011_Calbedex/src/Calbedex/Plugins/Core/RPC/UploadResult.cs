/*
 * Holds the identifiers an upload produced: the model's base ID and ID, plus one entry per
 * drawing.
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
