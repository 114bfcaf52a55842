/*
 * Holds one level's data for the web side of a plugin: its elevation and view GUIDs, the Calbedex
 * levels it can map to, the chosen or new level, and flags describing its mapping state.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Shared.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    class PluginWeb_LevelData : Plugin_AbstractData 
    {
        public double Elevation { get; set; }

        public List<string> ViewGuids { get; set; }

        public CAD_Dropdown CalbedexLevels { get; set; }

        public string NewLevelName { get; set; }

        public DataModel.Levels SelectedCalbedexLevel { get; set; }

        public bool IsMappedInitially { get; set; }

        public bool NoLevelMappingSelected { get; set; }

        public bool IsLevelMappable { get; set; }
    }
}
