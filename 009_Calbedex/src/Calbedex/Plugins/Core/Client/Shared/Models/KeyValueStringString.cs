/*
 * A mutable pair of two strings; the constructor sets key and value through setters that only
 * store them, null included.
 */
namespace Calbedex.Plugins.Core.Client.Shared.Models
{
    public class KeyValueStringString
    {
		private string _key;

		private string _value;

		public string Key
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

		public KeyValueStringString(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }
}
