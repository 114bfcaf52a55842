/*
 * Describes an upload layout as lists of custom columns and custom buttons plus three display
 * flags, all kept as plain settable values.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    internal class PluginWeb_UploadLayout
    {
		/// <summary>
		/// Both lists start empty, so callers can read or add to them before anything is assigned;
		/// the setters can still replace them with null.
		/// </summary>
		private List<PluginWeb_CustomColumn> _customColumns = new List<PluginWeb_CustomColumn>();
		private List<PluginWeb_CustomButton> _customButtons = new List<PluginWeb_CustomButton>();
		private bool _showSplashScreen;
        /// <summary>
        /// Kept apart from PluginWeb_UploadExportSettings.DisplayViews; the shown code writes only
        /// that other flag into user configuration.
        /// </summary>
        private bool _displayViews;
        private bool _displayViewSlider;

		public List<PluginWeb_CustomColumn> CustomColumns
		{
			get
			{
				return _customColumns;
			}
			set
			{
				_customColumns = value;
			}
		}

		public List<PluginWeb_CustomButton> CustomButtons
		{
			get
			{
				return _customButtons;
			}
			set
			{
				_customButtons = value;
			}
		}

		public bool ShowSplashScreen
		{
			get
			{
				return _showSplashScreen;
			}
			set
			{
				_showSplashScreen = value;
			}
		}

        public bool DisplayViews
        {
            get
            {
                return _displayViews;
            }
            set
            {
                _displayViews = value;
            }
        }

        public bool DisplayViewSlider
        {
            get
            {
                return _displayViewSlider;
            }
            set
            {
                _displayViewSlider = value;
            }
        }
    }
}
