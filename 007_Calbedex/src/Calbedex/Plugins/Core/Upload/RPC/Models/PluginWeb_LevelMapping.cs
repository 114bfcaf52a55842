/*
 * Builds a level mapping row from a LinkedItem by copying its name, GUID, elevation and source
 * GUIDs. The item's visibility becomes the initial mapped state, and its lock flag sets the export
 * choice.
 */
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Shared.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_LevelMapping : PluginWeb_LevelDataShared
    {
        public PluginWeb_LevelMapping(LinkedItem level)
        {
            this.Name = level.Name;
            this.Guid = level.Guid;
            this.Elevation = level.GetElevation();
            this.SourceGuids = level.SourceGuids;

            this.CalbedexLevels = null;
            this.SelectedCalbedexLevel = level.Resource;
            this.IsMappedInitially = level.GetIsVisible();
            // A locked level starts out not chosen for export, and an unlocked one starts out
            // chosen.
            this.IsChosenForExport = !level.GetIsLocked();

            // Editing starts disabled; CalbedexLevels stays null until a dropdown is assigned.
            this.IsEnabled = false;
        }

        public BoxPropertyDropdown CalbedexLevels { get; set; }

        public string NewLevelName { get; set; }

        public TitleBlock SelectedCalbedexLevel { get; set; }

        public bool IsMappedInitially { get; set; }
    }
}
