/*
 * Holds the site, building and model a user picked for export, plus the text of a model conflict
 * message.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class ExportSettings
    {
        public int SelectedSiteID { get; set; }
        public int SelectedBuildingID { get; set; }
        public string SelectedBuildingName { get; set; }
        public int SelectedModelID { get; set; }
        public string SelectedModelName { get; set; }
        public string ModelConflictMessage { get; set; }
    }
}
