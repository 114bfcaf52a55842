using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;

namespace Calbedex.Plugins.Core.Upload.RPC.Models {
    // Data for level mapping
    internal class PluginWeb_LevelMapping : PluginWeb_LevelDataShared {

        // Selected Calbedex level option ID. 'null' if no choices available.
        // Optional levels IDs are dynamically added. Option '-1' represents JsonNull/unset, which can be the case if the Revit level has no corresponding Calbedex level.
        public BoxPropertyDropdown CalbedexLevels { get; set; } = null!;

        // New level name, if user chose to create a new level.
        public string NewLevelName { get; set; } = null!;

        // Timeline level selection. Optional, if the level has no corresponding Calbedex level.
        public TaskRecord SelectedCalbedexLevel { get; set; } = null!;

        // Mapped initially (not in frontend but in native code).
        public bool IsMappedInitially { get; set; } = default!;

        /// <summary>
        /// Fills the mapping from a copied level record; CalbedexLevels is left unset for the
        /// caller to supply.
        /// </summary>
        public PluginWeb_LevelMapping(CopiedRecord level) {
            Name = level.Name;
            Guid = level.Guid;
            Elevation = level.GetElevation();
            SourceGuids = level.Tags;
            CalbedexLevels = null!;
            // The null-forgiving operator only silences the warning; a missing resolved item still
            // leaves SelectedCalbedexLevel null.
            SelectedCalbedexLevel = level.ResolvedItem!;
            IsMappedInitially = level.GetIsMapped();
            // A level is chosen for export by default only when its record is not ignored.
            IsChosenForExport = !level.GetIsIgnored();
            // Every level starts disabled, regardless of its mapped or ignored state.
            IsEnabled = false;
        }
    }
}
