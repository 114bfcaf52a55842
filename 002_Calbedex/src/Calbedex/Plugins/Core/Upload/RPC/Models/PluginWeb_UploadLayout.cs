/*
 * A mutable data holder for upload window layout settings. It carries two lists, of custom columns
 * and custom buttons, plus four on/off flags that callers read and assign through plain get/set
 * properties, with no checks or side effects.
 */
using System.Collections.Generic;
using System.Windows;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    /// <summary>
    /// The upload window layout meta data received.
    /// </summary>
    class PluginWeb_UploadLayout
    {
        /// <summary>
        /// Both lists start out empty rather than null, so callers can enumerate or add to them at
        /// once; a setter can still replace either list with null.
        /// </summary>
        private List<PluginWeb_CustomColumn> _customColumns = new List<PluginWeb_CustomColumn>();
        private List<PluginWeb_CustomButton> _customButtons = new List<PluginWeb_CustomButton>();
        
        
        /// <summary>
        /// These flags stay false until a caller sets them, so a layout nobody fills in turns every
        /// option off.
        /// </summary>
        private bool _enableUseOldUploadButton;
        private bool _showSplashScreen;
        private bool _displayViews;
        private bool _displayViewSlider;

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
    }
}
