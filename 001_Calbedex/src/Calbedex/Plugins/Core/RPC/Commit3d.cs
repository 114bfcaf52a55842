/*
 * Holds a model id and a building id plus three on/off flags for surroundings, gridlines and
 * rooms.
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
