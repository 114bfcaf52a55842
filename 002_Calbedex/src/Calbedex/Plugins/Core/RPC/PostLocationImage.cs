/*
 * Carries a location image for upload: raw bytes, file name, image type and string key-value
 * metadata.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
	public class PostLocationImage
	{
		public List<KeyValueShared> Metadata { get; set; }

		public byte[] Data { get; set; }

		public LocationImageTypeEnum Type { get; set; }

		public string FileName { get; set; }

		/// <summary>
		/// The only member marked DataMember(IsRequired = false).
		/// </summary>
		[DataMember(IsRequired = false)]
		public string BinaryStoreGuid { get; set; }
	}
}
