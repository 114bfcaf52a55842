/*
 * Collects a validation outcome: flat error and warning lists, one overall error string, and
 * per-file messages as GUID-to-text string pairs.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
	public class ValidationResult
	{
		public List<string> errors { get; set; }
		public List<string> warnings { get; set; }

		/// <summary>
		/// This member and the three lists below are marked IsRequired = false; the two lists above
		/// are not.
		/// </summary>
		[DataMember(IsRequired = false)]
		public string overAllError { get; set; }

		[DataMember(IsRequired = false)]
		public List<KeyValueStringString> fileGUIDToError { get; set; }

		[DataMember(IsRequired = false)]
		public List<KeyValueStringString> fileGUIDToWarnings { get; set; }

		[DataMember(IsRequired = false)]
		public List<KeyValueStringString> fileGUIDServerError { get; set; }
	}
}
