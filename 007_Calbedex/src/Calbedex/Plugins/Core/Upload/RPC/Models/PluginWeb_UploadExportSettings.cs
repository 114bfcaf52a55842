/*
 * Carries a log message and a view-display flag, and copies that flag into user configuration when
 * HandleSettings is called.
 */
using System.Linq;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    // from the server
    // json format
    // {"LogMessage":"Used to overwrite the message entered","DisplayViews":false}
    internal class PluginWeb_UploadExportSettings
    {
        private string _logMessage;
        private bool _displayViews;

        public string LogMessage
        {
            get
            {
                return _logMessage;
            }
            set
            {
                _logMessage = value;
            }
        }

        public bool DisplayViews
        {
            get
            {
                return _displayViews;
            }
            set
            {
                _displayViews = value;
            }
        }

        /// <summary>
        /// Writes only DisplayViews to the ShowViewsInUI setting and leaves LogMessage unused; if
        /// it is called before DisplayViews is set, it stores the default false.
        /// </summary>
        public void HandleSettings()
        {
            Config.UserConfig.SetProperty(uc => uc.ShowViewsInUI, DisplayViews);
        }
    }
}
