/*
 * Mutable pair of a bool key and an int value.
 */
namespace Calbedex.Plugins.Core.RPC.Models
{
    public class KeyValueBooleanNumber
    {
		private bool key;
		private int value;

		/// <summary>
		/// This is the only constructor, so both values must be supplied when the object is
		/// created.
		/// </summary>
		public KeyValueBooleanNumber(bool key, int value)
        {
			Key = key;
			Value = value;
        }

		public bool Key { get => key; set => key = value; }
        public int Value { get => value; set => this.value = value; }
    }
}
