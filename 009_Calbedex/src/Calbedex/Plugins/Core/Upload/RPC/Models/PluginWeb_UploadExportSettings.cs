/*
 * Carries a log message and a views flag; HandleSettings stores only DisplayViews in the user
 * configuration.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models;

using Calbedex.Plugins.Core.Config;

internal class PluginWeb_UploadExportSettings {
  public string LogMessage { get; set; }
  public bool DisplayViews { get; set; }

  public void HandleSettings() {
    UserConfig.SetProperty(userConfig => userConfig.ShowViewsInUI, DisplayViews);
  }
}
