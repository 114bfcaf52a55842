/*
 * Pairs an int key with a string value through two settable properties.
 */
namespace Calbedex.Plugins.Core.RPC
{
	public class KeyValueSharedIntString
	{
		public int Key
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
