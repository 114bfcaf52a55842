using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    /// <summary>
    /// Structure used for calling the webview with loading information about the layout
    /// </summary>
    internal class PluginWeb_UploadLayout
    {
        public List<PluginWeb_CustomColumn> CustomColumns
        {
            get => _customColumns;
            set => _customColumns = value;
        }

        public List<PluginWeb_CustomButton> CustomButtons
        {
            get => _customButtons;
            set => _customButtons = value;
        }

        public bool EnableUseOldUploadButton
        {
            get => _enableUseOldUploadButton;
            set => _enableUseOldUploadButton = value;
        }

        public bool ShowSplashScreen
        {
            get => _showSplashScreen;
            set => _showSplashScreen = value;
        }

        public bool DisplayViews
        {
            get => _displayViews;
            set => _displayViews = value;
        }

        public bool DisplayViewSlider
        {
            get => _displayViewSlider;
            set => _displayViewSlider = value;
        }

        private bool _enableUseOldUploadButton;
        private bool _showSplashScreen;
        private bool _displayViews;
        private bool _displayViewSlider;
        /// <summary>
        /// Both lists start empty rather than null, so a layout built without setting them still
        /// has columns and buttons that can be read and iterated.
        /// </summary>
        private List<PluginWeb_CustomColumn> _customColumns = new List<PluginWeb_CustomColumn>();
        private List<PluginWeb_CustomButton> _customButtons = new List<PluginWeb_CustomButton>();
    }
}
