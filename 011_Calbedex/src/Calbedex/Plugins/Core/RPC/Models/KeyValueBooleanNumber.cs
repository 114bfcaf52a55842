using System;
using Calbedex.Plugins.Api.Response;

namespace Calbedex.Plugins.Core.RPC.Models
{
	/// <summary>
	/// Provides class details about a Boolean key and Number value.
	/// </summary>
	public class KeyValueBooleanNumber
	{
		/// <summary>
		/// Initializes a new instance with the given key and value.
		/// </summary>
		public KeyValueBooleanNumber(bool key, int value)
		{
			// With no parameterless constructor, Newtonsoft.Json fills this object by matching
			// JSON property names to the parameters "key" and "value", so renaming them breaks
			// deserialization.
			this.Key = key;
			this.Value = value;
		}

		/// <summary>
		/// Gets or sets Key.
		/// </summary>
		public bool Key { get; set; }

		/// <summary>
		/// Gets or sets Value.
		/// </summary>
		public int Value { get; set; }
	}
}
