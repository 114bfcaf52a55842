/*
 * Level fields shared by the creation and mapping models; SourceGuids has no initialiser, so it
 * stays null until it is assigned.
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
