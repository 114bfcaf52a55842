/*
 * Mutable pair of two strings, key and value; the constructor sets both and callers may overwrite
 * either later.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calbedex.Plugins.Core.Client.Shared.Models
{
	public class KeyValueStringString
	{
		public KeyValueStringString(string key, string value)
		{
			Key = key;
			Value = value;
		}

		public string Key { get; set; }

		public string Value { get; set; }
	}
}
