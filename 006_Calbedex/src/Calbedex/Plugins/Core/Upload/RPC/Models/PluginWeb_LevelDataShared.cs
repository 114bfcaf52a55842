using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Dynamic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
	// LevelMapping and LevelCreation shares common attributes

	internal class PluginWeb_LevelDataShared : Core.Shared.Models.Plugin_AbstractData
	{
		private bool m_isEnabled;
		private bool m_isChosenForExport;
		private double m_elevation;
		/// <summary>
		/// No default value: stays null until assigned, unlike the folder lists which start empty.
		/// </summary>
		private List<string> m_sourceGuids;

		/// <summary>
		/// The level is read-only and these signals are set by Calbedex.
		/// Required.
		/// </summary>
		public bool IsEnabled { get => m_isEnabled; set => m_isEnabled = value; }

		/// <summary>
		/// Required.
		/// </summary>
		public bool IsChosenForExport { get => m_isChosenForExport; set => m_isChosenForExport = value; }

		/// <summary>
		/// Required.
		/// </summary>
		public double Elevation { get => m_elevation; set => m_elevation = value; }

		/// <summary>
		/// Required.
		/// </summary>
		public List<string> SourceGuids { get => m_sourceGuids; set => m_sourceGuids = value; }
	}
}
