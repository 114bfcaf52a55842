/*
 * Holds per-project upload settings: flags that switch page features and requirements, and the
 * file extensions accepted for drawings and for models.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
	public class BoxCADSettings
	{
		public int ProjectID { get; set; }
		public bool HasBoxPage { get; set; }
		public bool UploadAllHiddden { get; set; }
		public bool BoxUploadRequired { get; set; }
		[DataMember(IsRequired =false)]
		public bool ShowUploadLogTextBox { get; set; }
		[DataMember(IsRequired = false)]
		public bool ShowPackages { get; set; }
		/// <summary>
		/// Drawings and models have separate lists, so each can accept different extensions.
		/// </summary>
		public List<string> AllowedDrawingExtension { get; set; }
		public List<string> AllowedModelExtension { get; set; }
	}
}
