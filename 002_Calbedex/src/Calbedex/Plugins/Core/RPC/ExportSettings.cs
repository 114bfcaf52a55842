/*
 * Records a chosen site, building and model as integer IDs, alongside the building and model names
 * and a message string about a model conflict, all as plain settable properties.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class ExportSettings
    {
        /// <summary>
        /// The three ID fields start at 0, so an unset selection reads the same as an ID of 0.
        /// </summary>
        private int selectedSiteIDField;
        private int selectedBuildingIDField;
        /// <summary>
        /// Each name is stored separately from its ID, and nothing keeps the two in step. A caller
        /// changing SelectedBuildingID or SelectedModelID must update the matching name itself.
        /// </summary>
        private string selectedBuildingNameField;
        private int selectedModelIDField;
        private string selectedModelNameField;
        private string modelConflictMessageField;
        public int SelectedSiteID
        {
            get
            {
                return this.selectedSiteIDField;
            }
            set
            {
                this.selectedSiteIDField = value;
            }
        }
        public int SelectedBuildingID
        {
            get
            {
                return this.selectedBuildingIDField;
            }
            set
            {
                this.selectedBuildingIDField = value;
            }
        }
        public string SelectedBuildingName
        {
            get
            {
                return this.selectedBuildingNameField;
            }
            set
            {
                this.selectedBuildingNameField = value;
            }
        }
        public int SelectedModelID
        {
            get
            {
                return this.selectedModelIDField;
            }
            set
            {
                this.selectedModelIDField = value;
            }
        }
        public string SelectedModelName
        {
            get
            {
                return this.selectedModelNameField;
            }
            set
            {
                this.selectedModelNameField = value;
            }
        }
        /// <summary>
        /// Null on a new instance until a caller sets it.
        /// </summary>
        public string ModelConflictMessage
        {
            get
            {
                return this.modelConflictMessageField;
            }
            set
            {
                this.modelConflictMessageField = value;
            }
        }
    }
}
