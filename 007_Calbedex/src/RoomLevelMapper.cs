/*
 * Turns each plugin state into a RoomLevelMapping in input order. The state's name becomes the
 * room unique id, and its category becomes the level unique id.
 */
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.RPC;

internal sealed class RoomLevelMapper
{
    public readonly List<RoomLevelMapping> RoomLevels;

    public RoomLevelMapper(List<PluginState> states)
    {
        RoomLevels = states.Select(state =>
        {
            var levelMappingRPC = new RoomLevelMapping();
            levelMappingRPC.RoomUniqueId = state.GetName();
            levelMappingRPC.LevelUniqueId = state.GetCategory();

            return levelMappingRPC;
        }).ToList();
    }
}
