/*
 * Carries a log message and a views flag; HandleSettings writes DisplayViews into the user
 * config's ShowViewsInUI setting.
 */
using Calbedex.Plugins.Core.Config;

namespace Calbedex.Plugins.Core.Upload.RPC.Models;

internal class PluginWeb_UploadExportSettings
{
    public string LogMessage { get; set; }

    public bool DisplayViews { get; set; }

    public void HandleSettings()
    {
        UserConfig.SetProperty(userConfig => userConfig.ShowViewsInUI, DisplayViews);
    }
}
