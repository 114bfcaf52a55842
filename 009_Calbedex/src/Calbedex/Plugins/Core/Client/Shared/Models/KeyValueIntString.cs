/*
 * A mutable pair holding an int key and a string value; the constructor sets both through setters
 * that only store them.
 */
namespace Calbedex.Plugins.Core.Client.Shared.Models
{
	internal class KeyValueIntString
	{
		private int _key;

		private string _value;

		public int Key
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

		public KeyValueIntString(int key, string value)
        {
            Key = key;
            Value = value;
        }
    }
}
