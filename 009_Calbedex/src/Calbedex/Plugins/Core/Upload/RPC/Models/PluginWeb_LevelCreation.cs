using Calbedex.Plugins.Core.Shared.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models {
    // Data for level creation.
    internal class PluginWeb_LevelCreation : PluginWeb_LevelDataShared {
        // Source model file name (sourced from Revit Links in the same project file).
        public string SourceModelFileName { get; set; } = null!;

        // Whether the level is an existing level or a new level (under development).
        public bool IsExisting { get; set; } = false;
    }
}
