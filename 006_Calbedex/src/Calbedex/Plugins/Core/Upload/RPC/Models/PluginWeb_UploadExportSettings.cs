/*
 * Carries two settings, a log message and whether views are displayed, and applies the display
 * choice to the user configuration.
 */
using Calbedex.Plugins.Core.Config;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    // ReSharper disable All
#pragma warning disable

    internal class PluginWeb_UploadExportSettings
    {
        private string logMessage;
        private bool displayViews;

        public string LogMessage
        {
            get
            {
                return logMessage;
            }
            set
            {
                logMessage = value;
            }
        }

        public bool DisplayViews
        {
            get
            {
                return displayViews;
            }
            set
            {
                displayViews = value;
            }
        }

        /// <summary>
        /// Writes only DisplayViews, into the ShowViewsInUI property of the user configuration.
        /// LogMessage is not used by this method.
        /// </summary>
        public void HandleSettings()
        {
            UserConfig.SetProperty<bool>(config => config.ShowViewsInUI, DisplayViews);
        }
    }
}
