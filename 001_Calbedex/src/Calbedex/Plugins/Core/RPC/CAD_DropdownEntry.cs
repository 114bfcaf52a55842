/*
 * One choice in a CAD_Dropdown, made of four strings: a key, a display value, details and an id.
 * Each is stored as given and is null until set, and nothing checks that Key is unique within a
 * list.
 */
namespace Calbedex.Plugins.Core.RPC
{
    public class CAD_DropdownEntry
	{
		private string key;
		private string displayValue;
		private string details;
		private string id;
		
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
		
		public string DisplayValue
		{
			get
			{
				return this.displayValue;
			}
			set
			{
				this.displayValue = value;
			}
		}
		
		public string Details
		{
			get
			{
				return this.details;
			}
			set
			{
				this.details = value;
			}
		}
		
		public string Id
		{
			get
			{
				return this.id;
			}
			set
			{
				this.id = value;
			}
		}
    }
}
