using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Api.Request;
using Newtonsoft.Json;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Provides class details about a box file.
    /// </summary>
	public class CAD_BoxFile
	{
		/// <summary>
		/// Gets or sets Name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets ExistingBoxName.
		/// </summary>
		[DataMember(IsRequired = false)]
		public string ExistingBoxName { get; set; }

		/// <summary>
		/// Gets or sets ExternalID.
		/// </summary>
		public string ExternalID { get; set; }

		/// <summary>
		/// Gets or sets MasterID.
		/// </summary>
		public Int64? MasterID { get; set; }

		/// <summary>
		/// Gets or sets AreaFileID.
		/// </summary>
		[DataMember(IsRequired = false)]
		public Int64? AreaFileID { get; set; }

		/// <summary>
		/// Gets or sets FolderID.
		/// </summary>
		public Int64? FolderID { get; set; }

		/// <summary>
		/// Gets or sets Version.
		/// </summary>
		public string Version { get; set; }

		/// <summary>
		/// Gets or sets ModelFile.
		/// </summary>
		public bool ModelFile { get; set; }

		/// <summary>
		/// Gets or sets AssetTypeName.
		/// </summary>
		public string AssetTypeName { get; set; }

		/// <summary>
		/// Gets or sets Properties.
		/// </summary>
		public List<CAD_BoxProperty> Properties { get; set; }

		/// <summary>
		/// Gets or sets StatusCodeRequired.
		/// </summary>
		[DataMember(IsRequired = false)]
		public bool StatusCodeRequired { get; set; }

		/// <summary>
		/// Gets or sets SelectableStatusKeyValues.
		/// </summary>
		[DataMember(IsRequired = false)]
		public List<KeyValueRPC_IDString> SelectableStatusKeyValues { get; set; }

		/// <summary>
		/// Gets or sets SelectedStatusID.
		/// </summary>
		[DataMember(IsRequired = false)]
		public Int64? SelectedStatusID { get; set; }

		/// <summary>
		/// Gets or sets Path.
		/// </summary>
		public String Path { get; set; }

		/// <summary>
		/// Gets or sets AssetTypeDropdown.
		/// </summary>
		public CAD_Dropdown AssetTypeDropdown { get; set; }

		/// <summary>
		/// Gets or sets StatusDropdown.
		/// </summary>
		public CAD_Dropdown StatusDropdown { get; set; }
	}
}
