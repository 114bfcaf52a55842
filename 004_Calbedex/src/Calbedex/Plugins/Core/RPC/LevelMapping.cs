/*
 * Pairs a list of view levels with a list of elevation-to-external-ID mappings.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class LevelMapping
    {
        public List<ViewLevel> Levels { get; set; }

        public List<ResponseLevelsElevationMapping> ElevationMappings { get; set; }
    }
}
