/*
 * A pair made of an int key that starts at 0 and a string value that starts as null.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class KeyValueSharedIntString
	{
		private int key;
		private string value;
		
		public int Key
		{
			get
			{
				return this.key;
			}
			set
			{
				this.key = value;
			}
		}
		
		public string Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
			}
		}
    }
}
