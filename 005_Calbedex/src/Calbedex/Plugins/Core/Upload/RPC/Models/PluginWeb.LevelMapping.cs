/*
 * Builds a mapping entry from a BoxLevel by copying its name, GUID, elevation, source GUIDs and
 * selected match.
 */
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;

namespace Calbedex.Plugins.Core.Upload.RPC.Models {
    internal class PluginWeb_LevelMapping : PluginWeb_LevelDataShared {
        public PluginWeb_LevelMapping(BoxLevel level) {
            Name = level.Name;
            Guid = level.Guid;
            Elevation = level.Elevation;
            SourceGuids = level.SourceGuids;
            // The dropdown of candidate levels is not filled here.
            CalbedexLevels = null;
            SelectedCalbedexLevel = level.SelectedCalbedexLevel;
            IsMappedInitially = level.IsMappedInitially();
            // A removed level starts unchosen for export, and any other level starts chosen.
            IsChosenForExport = !level.IsRemoved();
            // Every mapping starts disabled, whatever the source level holds.
            IsEnabled = false;
        }

        public BoxPropertyDropdown CalbedexLevels { get; set; }

        public string NewLevelName { get; set; }
        public BuildingMatch SelectedCalbedexLevel { get; set; }
        public bool IsMappedInitially { get; set; }
    }
}
