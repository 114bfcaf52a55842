/*
 * Names a model and a building by id, plus on-off flags for surroundings, gridlines and rooms.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class Commit3dFM
    {
        public long ModelId;
        public long BuildingId;
        public bool Surroundings;
        public bool Gridlines;
        public bool Rooms;
    }
}
