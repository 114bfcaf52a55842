/*
 * Carries one level's elevation, its view guids, a dropdown of Calbedex levels, a selected level,
 * a new level name and three mapping flags, on top of whatever Plugin_AbstractData supplies. It
 * has no behavior of its own.
 */
using Calbedex.Plugins.Core.RPC;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Shared.Models;


namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
#pragma warning disable 1591
    class PluginWeb_LevelData : Plugin_AbstractData
    {

        public double Elevation { get; set; }

        public List<string> ViewGuids { get; set; }

        public CAD_Dropdown CalbedexLevels { get; set; }

        public string NewLevelName { get; set; }

        public ProjectSheetInfo SelectedCalbedexLevel { get; set; }

        /// <summary>
        /// The three flags are independent; nothing here keeps them consistent with
        /// SelectedCalbedexLevel.
        /// </summary>
        public bool IsMappedInitially { get; set; }

        public bool NoLevelMappingSelected { get; set; }

        public bool IsLevelMappable { get; set; }
    }
#pragma warning restore 1591
}
