/*
 * Adds to the shared level data a source model file name and an IsExisting flag, each a get/set
 * property over a private field.
 */
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using System.Dynamic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
	internal class PluginWeb_LevelCreation : PluginWeb_LevelDataShared
	{
		private string m_srcModelFileName;
		private bool m_isExisting;

		/// <summary>
		/// Required.
		/// </summary>
		public string SourceModelFileName { get => m_srcModelFileName; set => m_srcModelFileName = value; }

		/// <summary>
		/// Required.
		/// </summary>
		public bool IsExisting { get => m_isExisting; set => m_isExisting = value; }
	}
}
