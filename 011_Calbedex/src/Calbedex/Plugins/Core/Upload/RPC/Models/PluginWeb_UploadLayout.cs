using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_UploadLayout
    {
        /// <summary>
        /// Starts empty, so a layout with no custom columns needs no null check.
        /// </summary>
        public List<PluginWeb_CustomColumn> CustomColumns { get; set; } = new List<PluginWeb_CustomColumn>();

        /// <summary>
        /// Starts empty, so a layout with no custom buttons needs no null check.
        /// </summary>
        public List<PluginWeb_CustomButton> CustomButtons { get; set; } = new List<PluginWeb_CustomButton>();

        /// <summary>
        /// Gets or sets a value indicating whether display splash screen
        /// </summary>
        public bool ShowSplashScreen { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether display the Layout view header with properties and views.
        /// </summary>
        public bool DisplayViews { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether display the views information in front of the name
        /// </summary>
        public bool DisplayViewSlider { get; set; }
    }
}
