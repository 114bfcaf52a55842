using Newtonsoft.Json;

namespace Calbedex.Plugins.Core.RPC
{
	/// <summary>
	/// Provides class details about a dropdown entry.
	/// </summary>
	public class CAD_DropdownEntry
	{
		/// <summary>
		/// Gets or sets Key.
		/// </summary>
		public string Key { get; set; }

		/// <summary>
		/// Gets or sets DisplayValue.
		/// </summary>
		public string DisplayValue { get; set; }

		/// <summary>
		/// Gets or sets Details.
		/// </summary>
		public string Details { get; set; }

		/// <summary>
		/// Gets or sets Id.
		/// </summary>
		public string Id { get; set; }
	}
}
