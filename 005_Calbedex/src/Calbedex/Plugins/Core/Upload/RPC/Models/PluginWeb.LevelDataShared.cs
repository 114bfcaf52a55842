/*
 * Level fields common to the level creation and mapping models: whether the level is enabled,
 * whether it is chosen for export, its elevation and its source GUIDs.
 */
using System.Collections.Generic;

using Calbedex.Plugins.Core.Shared.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_LevelDataShared : Plugin_AbstractData
    {
        public bool IsEnabled { get; set; }
        public bool IsChosenForExport { get; set; }
        public double Elevation { get; set; }
        public List<string> SourceGuids { get; set; }
    }
}
