/*
 * Pairs a ViewBuildingModel with a fragment external identifier string; both start as null and are
 * stored as given, with no checks.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class DrawingModelData
    {
		private ViewBuildingModel _buildingModel;

		private string _fragmentExternalId;

		public ViewBuildingModel BuildingModel
		{
			get
			{
				return _buildingModel;
			}
			set
			{
				_buildingModel = value;
			}
		}

		public string FragmentExternalID
		{
			get
			{
				return _fragmentExternalId;
			}
			set
			{
				_fragmentExternalId = value;
			}
		}
	}
}
