using Calbedex.Plugins.Core.Shared.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models {
    // Data for level creation - shared object for 'PluginWeb_LevelCreation' and 'PluginWeb_LevelMapping'
    internal class PluginWeb_LevelDataShared : Plugin_AbstractData {
        // Whether the level is enabled (must correspond to at least one source level selected)
        public bool IsEnabled { get; set; } = false;

        // Whether the level will be exported with metadata.
        public bool IsChosenForExport { get; set; } = false;

        // Revit elevation
        public double Elevation { get; set; } = 0;

        // File-specific Revit level GUIDs.
        public List<string> SourceGuids { get; set; } = default!;
    }
}
