/*
 * Holds a log message and a views flag. HandleSettings stores the flag as the user configuration's
 * ShowViewsInUI value, which is false unless the flag is set first.
 */
using Calbedex.Plugins.Core.Client.Shared.Helpers;
using Calbedex.Plugins.Core.Config;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_UploadExportSettings
    {
        public string LogMessage { get; set; }

        public bool DisplayViews { get; set; }

        public void HandleSettings()
        {
            UserConfig.SetProperty(userConfig => userConfig.ShowViewsInUI, this.DisplayViews);
        }
    }
}
