/*
 * Holds a log message and a show-views flag. HandleSettings writes only the flag into the user
 * configuration, so this class never stores the log message.
 */
using System.Linq.Expressions;
using Calbedex.Plugins.Core.Config;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
#pragma warning disable 1591
    class PluginWeb_UploadExportSettings
    {
		private string _LogMessage;
		private bool _DisplayViews;

		public string LogMessage
		{
			get => this._LogMessage;
			set => this._LogMessage = value;
		}
		public bool DisplayViews
		{
			get => this._DisplayViews;
			set => this._DisplayViews = value;
		}

		/// <summary>
		/// Stores whether views are shown in the user interface.
		/// </summary>
		public void HandleSettings()
		{
            // Writes the current value of DisplayViews, so that property has to be set before this
            // is called.
            UserConfig.SetProperty<bool>((UserConfig config) => config.ShowViewsInUI, this.DisplayViews);
            
		}
    }
#pragma warning restore 1591
}
