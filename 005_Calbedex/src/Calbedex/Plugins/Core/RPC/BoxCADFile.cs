/*
 * Describes one CAD file in an upload: its name, target folder, version, asset type, metadata
 * properties and optional status choice. Several members carry DataMember(IsRequired = false),
 * marking them optional among otherwise unattributed properties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;


namespace Calbedex.Plugins.Core.RPC
{
	public class BoxCADFile
	{
		public string Name { get; set; }
		[DataMember(IsRequired = false)]
		public string ExistingBoxName { get; set; }
		public string ExternalID { get; set; }
		public int? MasterID { get; set; }
		[DataMember(IsRequired = false)]
		public int? AreaFileID { get; set; }
		public int? FolderID { get; set; }
		public string Version { get; set; }
		public bool ModelFile { get; set; }
		public string AssetTypeName { get; set; }
		public List<BoxCADProperty> Properties { get; set; }
		[DataMember(IsRequired = false)]
		public bool StatusCodeRequired { get; set; }
		[DataMember(IsRequired =false)]
		public List<KeyValueRPC_IDString> SelectableStatusKeyValues { get; set; }
		[DataMember(IsRequired = false)]
		public int? SelectedStatusID { get; set; }

		public string Path { get; set; }
	}
}
