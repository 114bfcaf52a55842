public sealed class PluginStatusData : Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData
	{
		private bool flagged;
		private string title;

		/// <summary>
		/// Plain accessors over private fields, with no validation or change notification.
		/// </summary>
		public bool GetFlagged() => flagged;
		public void SetFlagged(bool value) => flagged = value;
		public string GetTitle() => title;
		public void SetTitle(string value) => title = value;
	}
