/*
 * Public fields carrying model and building ids plus three boolean flags.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class Commit3d
    {
        public int ModelId;

        public int BuildingId;

        public bool Surroundings;

        public bool Gridlines;
        
        public bool Rooms;
    }
}
