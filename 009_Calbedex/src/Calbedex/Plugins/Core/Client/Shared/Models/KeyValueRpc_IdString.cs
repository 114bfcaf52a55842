/*
 * A mutable pair of an Identifier2 key and a string value; the constructor stores its rpcId
 * argument as the key, unchanged.
 */
namespace Calbedex.Plugins.Core.Client.Shared.Models
{
    public class KeyValueRpc_IdString
    {
		private Identifier2 _key;

		private string _value;

		public Identifier2 Key
		{
			get
			{
				return _key;
			}
			set
			{
				_key = value;
			}
		}

		public string Value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
			}
		}

		public KeyValueRpc_IdString(Identifier2 rpcId, string value)
        {
            Key = rpcId;
            Value = value;
        }
    }
}
