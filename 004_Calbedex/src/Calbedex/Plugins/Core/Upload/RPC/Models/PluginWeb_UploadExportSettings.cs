/*
 * HandleSettings copies DisplayViews into the user configuration's ShowViewsInUI setting, so the
 * choice only takes effect once it is called.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{    
    internal class PluginWeb_UploadExportSettings
    {
        public string LogMessage { get; set; }
        public bool DisplayViews { get; set; }

        public void HandleSettings()
        {
            Calbedex.Plugins.Core.Config.UserConfig.SetProperty(x => x.ShowViewsInUI, DisplayViews);
        }
    }
}
