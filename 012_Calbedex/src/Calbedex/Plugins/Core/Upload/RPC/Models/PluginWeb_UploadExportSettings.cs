/*
 * Holds a log message and a view-display flag. HandleSettings writes only the flag into the user
 * configuration's ShowViewsInUI setting, while LogMessage is just stored here.
 */
using Calbedex.Plugins.Core.Config;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
  internal class PluginWeb_UploadExportSettings
  {
    private string logMessage;
    private bool displayViews = false;

    public string LogMessage
    {
      get
      {
        return this.logMessage;
      }
      set => this.logMessage = value;
    }

    public bool DisplayViews
    {
      get
      {
        return this.displayViews;
      }
      set => this.displayViews = value;
    }

    public void HandleSettings()
    {
      UserConfig.SetProperty<bool>(userConfig => userConfig.ShowViewsInUI, this.DisplayViews);
    }
  }
}
