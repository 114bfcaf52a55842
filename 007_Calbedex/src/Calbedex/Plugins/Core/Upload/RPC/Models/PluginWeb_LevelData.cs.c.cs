/*
 * Holds the upload data for one level: elevation, view GUIDs, the cloud level choices with the
 * picked level, and the mapping state flags, on top of Plugin_AbstractData.
 */
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_LevelData: Plugin_AbstractData
    {
        public double Elevation { get; set; }

        public List<string> ViewGuids { get; set; }
        /// <summary>
        /// Dropdown of cloud levels offered for this level; SelectedCalbedexLevel holds the one
        /// picked.
        /// </summary>
        public CAD_Dropdown CalbedexLevels { get; set; }

        public string NewLevelName { get; set; }

        public Level_RPC SelectedCalbedexLevel { get; set; }

        /// <summary>
        /// All three flags start false, so a new instance reads as not mapped initially, not
        /// mappable, and without the no-mapping choice until they are set.
        /// </summary>
        public bool IsMappedInitially { get; set; } = false;

        public bool NoLevelMappingSelected { get; set; } = false;
        public bool IsLevelMappable { get; set; } = false;
    }
}
