/*
 * A mutable pair of an Identifier2 key and a value of any type, with no constructor, so both start
 * null.
 */
namespace Calbedex.Plugins.Core.Client.Shared.Models
{
    internal class KeyValueRpc_IdObject
    {
		private Identifier2 _key;

		private object _value;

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

		public object Value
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

		/// <summary>
		/// Yields the value only when it is a string, and null for any other value type or for no
		/// value.
		/// </summary>
		public override string ToString()
        {
            return Value as string;
        }
    }
}
