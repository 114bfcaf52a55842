/*
 * Holds a building model's external identifier together with a flag, a message and a title. Each
 * property reads or writes its field directly, and nothing ties the flag to the two strings, so
 * either string may be null whatever the flag holds.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class BuildingModelSelection
    {
		private string _buildingModelExternalId;

		private bool _showMsgBox;

		private string _displayMessage;

		private string _title;

		public string BuildingModelExternalId
		{
			get
			{
				return _buildingModelExternalId;
			}
			set
			{
				_buildingModelExternalId = value;
			}
		}

		public bool ShowMsgBox
		{
			get
			{
				return _showMsgBox;
			}
			set
			{
				_showMsgBox = value;
			}
		}

		public string DisplayMessage
		{
			get
			{
				return _displayMessage;
			}
			set
			{
				_displayMessage = value;
			}
		}

		public string Title
		{
			get
			{
				return _title;
			}
			set
			{
				_title = value;
			}
		}
	}
}
