/*
 * Describes one folder in a tree linked through ParentID, with the write permission and the
 * required metadata lists for drawings and models.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
	public class BoxCADFolder
	{
		public int ID { get; set; }
		public string Name { get; set; }
		/// <summary>
		/// Nullable, so a folder can have no parent.
		/// </summary>
		public int? ParentID { get; set; }
		public bool HasWritePermission { get; set; }
		[DataMember(IsRequired = false)]
		public List<int> RequiredDrawingMetadata { get; set; }
		[DataMember(IsRequired = false)]
		public List<int> RequiredModelMetadata { get; set; }
	}
}
