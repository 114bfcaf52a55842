using System.Collections.Generic;
using System;

namespace Calbedex.Plugins.Core.RPC
{
    public class FmBuildingInfo
    {
        public string Location;

        public string Estate;

        public string Name;

        public string Address;

        public int MasterId;

        /// <summary>
        /// Null means no BIM building base is linked.
        /// </summary>
        public long? BimBuildingBaseId;
    }
}
