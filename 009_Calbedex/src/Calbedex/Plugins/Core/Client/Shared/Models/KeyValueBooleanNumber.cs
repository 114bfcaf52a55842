/*
 * A mutable pair holding a bool key and an int value; the constructor sets both through setters
 * that only store them.
 */
namespace Calbedex.Plugins.Core.Client.Shared.Models
{
    public class KeyValueBooleanNumber
    {
		private bool _key;

		private int _value;

		public bool Key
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

		public int Value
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

		public KeyValueBooleanNumber(bool key, int value)
        {
            Key = key;
            Value = value;
        }
    }
}
