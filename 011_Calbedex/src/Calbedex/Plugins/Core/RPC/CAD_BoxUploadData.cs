using System.Collections.Generic;
using Newtonsoft.Json;

namespace Calbedex.Plugins.Core.RPC
{
	/// <summary>
	/// Provides class details about CAD Box Upload Data.
	/// </summary>
	public class CAD_BoxUploadData
	{
		/// <summary>
		/// Gets or sets Columns.
		/// </summary>
		public List<BoxCADColumn> Columns { get; set; }

		/// <summary>
		/// Gets or sets Properties.
		/// </summary>
		public List<CAD_BoxProperty> Properties { get; set; }

		/// <summary>
		/// Gets or sets ExistingFiles.
		/// </summary>
		public List<CAD_BoxFile> ExistingFiles { get; set; }
	}
}
