/*
 * Mutable pair of an integer key and a non-nullable string value, set at construction.
 */
#nullable enable

namespace Calbedex.Plugins.Core.Client.Shared.Models
{
	internal class KeyValueIntString
	{
		public KeyValueIntString(int key, string value)
		{
			Key = key;
			Value = value;
		}

		public int Key { get; set; }
		public string Value { get; set; }
	}
}
