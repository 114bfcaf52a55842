using Calbedex.Plugins.Core.Shared.Logging;
using Calbedex.Plugins.Core.Shared.Models;
using System.Collections.Generic;
using Calbedex.Plugins.Core.RPC;
#if CORE2020 && !CALBEDEX_INSTALLER || CORE2021 || CORE2022
using Microsoft.VisualBasic.CompilerServices;
#endif

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_LevelData : Plugin_AbstractData
    {
        public double Elevation { get; set; }

        public List<string> ViewGuids { get; set; }

        public CAD_Dropdown CalbedexLevels { get; set; }

        public string NewLevelName { get; set; }

        public ExportFormat SelectedCalbedexLevel { get; set; }

        public bool IsMappedInitially { get; set; }

        public bool NoLevelMappingSelected { get; set; }

        public bool IsLevelMappable { get; set; }
    }
}
