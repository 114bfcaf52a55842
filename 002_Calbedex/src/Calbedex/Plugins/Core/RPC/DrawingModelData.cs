/*
 * Pairs a ViewBuildingModel with the external ID of one fragment. Both are null until set, and
 * nothing here checks that the fragment belongs to that model.
 */
namespace Calbedex.Plugins.Core.RPC
{

    public class DrawingModelData
    {

        private ViewBuildingModel buildingModelField;

        private string fragmentExternalIDField;

        public ViewBuildingModel BuildingModel
        {
            get
            {
                return this.buildingModelField;
            }
            set
            {
                this.buildingModelField = value;
            }
        }

        public string FragmentExternalID
        {
            get
            {
                return this.fragmentExternalIDField;
            }
            set
            {
                this.fragmentExternalIDField = value;
            }
        }
    }
}
