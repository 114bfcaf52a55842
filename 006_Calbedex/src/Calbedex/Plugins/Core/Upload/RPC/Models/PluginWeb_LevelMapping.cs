using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Newtonsoft.Json;
using System;
using System.Dynamic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
	internal class PluginWeb_LevelMapping : PluginWeb_LevelDataShared
	{
		private BoxPropertyDropdown m_calbedexLevels;
		private string m_newLevelName;
		private LevelRecord m_selectedCalbedexLevel;
		private bool m_isMappedInitially;

		/// <summary>
		/// Copies a project level into the web shape; a level marked ignored is sent as not chosen
		/// for export.
		/// </summary>
		public PluginWeb_LevelMapping(ProjectLevel level)
        {
			Name = level.Name;
			Guid = level.Guid;
			Elevation = level.GetElevation();
			SourceGuids = level.SourceGuids;
			// Left null on purpose, because the web API fills the dropdown itself.
			CalbedexLevels = null; // Calbedex fetches it in the Web-api
			SelectedCalbedexLevel = level.SelectedCalbedexLevel;
			// Records the mapping state at construction, kept for internal use and not exchanged
			// with the API.
			IsMappedInitially = level.IsMappedInitially();
			IsChosenForExport = !level.IsIgnored();
			// Always starts false; only the service turns it on.
			IsEnabled = false; // set by Calbedex
        }
        public BoxPropertyDropdown CalbedexLevels { get => m_calbedexLevels; set => m_calbedexLevels = value; }
		public string NewLevelName { get => m_newLevelName; set => m_newLevelName = value; }

		/// <summary>
		/// Internal prop only. Not to be set or get by Calbedex API.
		/// </summary>
		public LevelRecord SelectedCalbedexLevel { get => m_selectedCalbedexLevel; set => m_selectedCalbedexLevel = value; }
		
		/// <summary>
		/// Internal prop only. Not to be set or get by Calbedex API.
		/// Required.
		/// </summary>
		public bool IsMappedInitially { get => m_isMappedInitially; set => m_isMappedInitially = value; }


	}
}
