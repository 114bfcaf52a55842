/*
 * Records an export choice of site, building and model, each by integer ID, with names for the
 * building and the model, plus a model conflict message. When unset, the IDs are 0, so this class
 * alone cannot tell 0 apart from no choice. The names and the message default to null, and nothing
 * checks that an ID agrees with its name.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class ExportSettings
    {
		private int _selectedSiteId;

		private int _selectedBuildingId;

		private string _selectedBuildingName;

		private int _selectedModelId;

		private string _selectedModelName;

		private string _modelConflictMessage;

		public int SelectedSiteID
		{
			get
			{
				return _selectedSiteId;
			}
			set
			{
				_selectedSiteId = value;
			}
		}

		public int SelectedBuildingID
		{
			get
			{
				return _selectedBuildingId;
			}
			set
			{
				_selectedBuildingId = value;
			}
		}

		public string SelectedBuildingName
		{
			get
			{
				return _selectedBuildingName;
			}
			set
			{
				_selectedBuildingName = value;
			}
		}

		public int SelectedModelID
		{
			get
			{
				return _selectedModelId;
			}
			set
			{
				_selectedModelId = value;
			}
		}

		public string SelectedModelName
		{
			get
			{
				return _selectedModelName;
			}
			set
			{
				_selectedModelName = value;
			}
		}

		public string ModelConflictMessage
		{
			get
			{
				return _modelConflictMessage;
			}
			set
			{
				_modelConflictMessage = value;
			}
		}
	}
}
