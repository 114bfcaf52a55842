/*
 * Holds a set of selected identifiers and names plus a conflict message as plain mutable
 * properties, with no checks or links between them; for example, SelectedBuildingID and
 * SelectedBuildingName are set independently, so nothing here keeps them consistent.
 */
namespace Calbedex.Plugins.Core.RPC
{
	public class ExportSettings
	{
		/// <summary>
		/// Integer IDs default to 0 and strings to null until a caller assigns them.
		/// </summary>
		private int selectedSiteID;

		private int selectedBuildingID;

		private string selectedBuildingName;

		private int selectedModelID;

		private string selectedModelName;

		private string modelConflictMessage;

		public int SelectedSiteID
		{
			get
			{
				return this.selectedSiteID;
			}
			set
			{
				this.selectedSiteID = value;
			}
		}

		public int SelectedBuildingID
		{
			get
			{
				return this.selectedBuildingID;
			}
			set
			{
				this.selectedBuildingID = value;
			}
		}

		public string SelectedBuildingName
		{
			get
			{
				return this.selectedBuildingName;
			}
			set
			{
				this.selectedBuildingName = value;
			}
		}

		public int SelectedModelID
		{
			get
			{
				return this.selectedModelID;
			}
			set
			{
				this.selectedModelID = value;
			}
		}

		public string SelectedModelName
		{
			get
			{
				return this.selectedModelName;
			}
			set
			{
				this.selectedModelName = value;
			}
		}

		public string ModelConflictMessage
		{
			get
			{
				return this.modelConflictMessage;
			}
			set
			{
				this.modelConflictMessage = value;
			}
		}
	}
}
