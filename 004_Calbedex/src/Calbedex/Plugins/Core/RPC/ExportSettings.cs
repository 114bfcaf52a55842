/*
 * Holds the IDs and names of the site, building and model chosen for an export, plus a model
 * conflict message.
 */
using Newtonsoft.Json;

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
