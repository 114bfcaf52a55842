/*
 * Pairs a LongKey with a string value, and CAD_BoxFile uses a list of these for its selectable
 * statuses.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class KeyValueRPC_IDString
	{
		private LongKey key;
		private string value;
		
		public LongKey Key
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
