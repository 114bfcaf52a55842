/*
 * String-to-string pair; ValidationResult keeps lists of these keyed by file GUID.
 */
namespace Calbedex.Plugins.Core.RPC
{
	public class KeyValueStringString
	{
		public string Key
		{
			get;
			set;
		}

		public string Value
		{
			get;
			set;
		}
	}
}
