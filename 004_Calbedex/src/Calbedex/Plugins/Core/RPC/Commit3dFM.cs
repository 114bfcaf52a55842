using System.Collections.Generic;
using System;

namespace Calbedex.Plugins.Core.RPC
{
    public class Commit3dFM
    {

        /// <summary>
        /// Model Id
        /// </summary>
        public long ModelId;

        /// <summary>
        /// Building Id
        /// </summary>
        public long BuildingId;

        public bool Surroundings;

        public bool Gridlines;

        /// <summary>
        /// Rooms in BIM model
        /// </summary>
        public bool Rooms;
    }
}
