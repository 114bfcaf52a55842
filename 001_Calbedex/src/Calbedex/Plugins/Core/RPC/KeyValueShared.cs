/*
 * A plain pair of strings, a key and a value, which are both null until set and are stored without
 * any check.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class KeyValueShared
	{
		private string key;
		private string value;
		
		public string Key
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
