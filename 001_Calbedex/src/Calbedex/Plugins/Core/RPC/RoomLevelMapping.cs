/*
 * Links a room to a level by their unique id strings.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class RoomLevelMapping
    {
        public string RoomUniqueId;
        public string LevelUniqueId;
    }
}
