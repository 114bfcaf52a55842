/*
 * Builds a level mapping row from a BoxLevel, copying its name, GUID, elevation, source GUIDs and
 * current selection in the constructor.
 */
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_LevelMapping : PluginWeb_LevelDataShared
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PluginWeb_LevelMapping"/> class.
        /// </summary>
        public PluginWeb_LevelMapping(BoxLevel level)
        {
            Name = level.Name;
            Guid = level.Guid;
            Elevation = level.GetElevation();
            SourceGuids = level.SourceGuids;
            // The dropdown options are not taken from the level and stay null until assigned.
            CalbedexLevels = null;
            SelectedCalbedexLevel = level.SelectedCalbedexLevel;
            // Holds the mapped state as it was at construction, and later changes to
            // SelectedCalbedexLevel do not update it.
            IsMappedInitially = level.WasMapped();
            // An ignored level starts not chosen for export.
            IsChosenForExport = !level.IsIgnored();
            // Every mapping starts disabled, whatever the source level holds.
            IsEnabled = false;
        }

        public BoxPropertyDropdown CalbedexLevels { get; set; }

        public string NewLevelName { get; set; }

        /// <summary>
        /// The currently selected value in the UI.
        /// </summary>
        public EditProjectInputData SelectedCalbedexLevel { get; set; }

        public bool IsMappedInitially { get; set; }
    }
}
