/*
 * Describes the upload view's layout: custom columns and buttons plus flags for the splash screen,
 * views and view slider. Both lists start empty rather than null.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models;

using System.Collections.Generic;

internal class PluginWeb_UploadLayout {
  public List<PluginWeb_CustomColumn> CustomColumns { get; set; } = new List<PluginWeb_CustomColumn>();
  public List<PluginWeb_CustomButton> CustomButtons { get; set; } = new List<PluginWeb_CustomButton>();
  public bool ShowSplashScreen { get; set; }
  public bool DisplayViews { get; set; }
  public bool DisplayViewSlider { get; set; }
}
