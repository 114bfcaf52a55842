namespace Calbedex.Plugins.Core.RPC
{
    /// <remarks/>
    public class Commit3d {

        /// <remarks/>
        public int ModelId;

        /// <remarks/>
        public int BuildingId;

        /// <remarks/>
        public bool Surroundings;

        /// <remarks/>
        public bool Gridlines;

        /// <remarks/>
        public bool Rooms;
    }
}
