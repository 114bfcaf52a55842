/*
 * Turns each settings entry into a room-to-level mapping, taking the room id from GetName and the
 * level id from GetDescription, in input order, built once at construction.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class RoomLevelMapper
{
    public readonly List<Calbedex.Plugins.Core.RPC.RoomLevelMapping> RoomLevelMappings;

    public RoomLevelMapper(List<PluginSettings> e)
    {
        this.RoomLevelMappings = (from id in e
                    select new Calbedex.Plugins.Core.RPC.RoomLevelMapping
                    {
                        RoomUniqueId = id.GetName(),
                        LevelUniqueId = id.GetDescription()
                    }).ToList();
    }
}
