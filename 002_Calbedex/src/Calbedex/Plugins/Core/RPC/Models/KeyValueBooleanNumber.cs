/*
 * Pairs a bool key with an int value, both set by the single constructor.
 */
namespace Calbedex.Plugins.Core.RPC.Models
{
	public class KeyValueBooleanNumber
	{
		public bool Key
		{
			get;
			set;
		}

		public int Value
		{
			get;
			set;
		}

		/// <summary>
		/// No parameterless constructor exists, so callers must supply both values.
		/// </summary>
		public KeyValueBooleanNumber(bool key, int value)
		{
			Key = key;
			Value = value;
		}
	}
}
