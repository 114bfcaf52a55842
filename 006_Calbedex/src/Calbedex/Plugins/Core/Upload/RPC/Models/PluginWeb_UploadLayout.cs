/*
 * Describes how the upload view is arranged: lists of custom columns and custom buttons, plus
 * flags for the splash screen, view display and the view slider. The two lists start empty, and
 * the three flags default to false until set.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    // ReSharper disable All
#pragma warning disable

    internal class PluginWeb_UploadLayout
    {
        private List<PluginWeb_CustomColumn> customColumns;
        private List<PluginWeb_CustomButton> customButtons;
        /// <summary>
        /// This flag and the two below are plain bools, so a new layout has all three switched off.
        /// </summary>
        private bool showSplashScreen;
        private bool displayViews;
        private bool displayViewSlider;

        /// <summary>
        /// Creates empty lists so callers can add columns and buttons at once. The setters can
        /// still replace either list with null.
        /// </summary>
        public PluginWeb_UploadLayout()
        {
            customColumns = new List<PluginWeb_CustomColumn>();
            customButtons = new List<PluginWeb_CustomButton>();
        }

        public List<PluginWeb_CustomColumn> CustomColumns
        {
            get
            {
                return customColumns;
            }
            set
            {
                customColumns = value;
            }
        }

        public List<PluginWeb_CustomButton> CustomButtons
        {
            get
            {
                return customButtons;
            }
            set
            {
                customButtons = value;
            }
        }

        public bool ShowSplashScreen
        {
            get
            {
                return showSplashScreen;
            }
            set
            {
                showSplashScreen = value;
            }
        }

        public bool DisplayViews
        {
            get
            {
                return displayViews;
            }
            set
            {
                displayViews = value;
            }
        }

        public bool DisplayViewSlider
        {
            get
            {
                return displayViewSlider;
            }
            set
            {
                displayViewSlider = value;
            }
        }
    }
}
