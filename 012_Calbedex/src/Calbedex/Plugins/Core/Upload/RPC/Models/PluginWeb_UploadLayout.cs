/*
 * Carries layout options: lists of custom columns and buttons plus three display switches. Both
 * lists start empty and every switch starts false, so a newly built layout shows no splash screen,
 * no views and no view slider until set.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
  internal class PluginWeb_UploadLayout
  {
    private bool showSplashScreen = false;
    private List<PluginWeb_CustomColumn> customColumns = new List<PluginWeb_CustomColumn>();
    private List<PluginWeb_CustomButton> customButtons = new List<PluginWeb_CustomButton>();
    /// <summary>
    /// Separate from the DisplayViews flag on the export settings type, and nothing here copies one
    /// to the other.
    /// </summary>
    private bool displayViews = false;
    private bool displayViewSlider = false;

    public PluginWeb_UploadLayout()
    {
    }

    public List<PluginWeb_CustomColumn> CustomColumns
    {
      get
      {
        return this.customColumns;
      }
      set => this.customColumns = value;
    }

    public List<PluginWeb_CustomButton> CustomButtons
    {
      get
      {
        return this.customButtons;
      }
      set => this.customButtons = value;
    }

    public bool ShowSplashScreen
    {
      get
      {
        return this.showSplashScreen;
      }
      set => this.showSplashScreen = value;
    }

    public bool DisplayViews
    {
      get
      {
        return this.displayViews;
      }
      set => this.displayViews = value;
    }

    public bool DisplayViewSlider
    {
      get
      {
        return this.displayViewSlider;
      }
      set => this.displayViewSlider = value;
    }
  }
}
